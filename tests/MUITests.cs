/*
 * Exercises the MUI text fields, the on-screen and OS keyboards and multi-finger touch through
 * ExampleScene, driving only the stub Input and counting frames. The helpers turn a click into a
 * press frame and a release frame, a key into one held frame and ten idle ones, and typing into
 * one frame of inputString, so each step runs over a fixed number of frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Through the example's scene: the Name, Password and E-mail fields span x 200..400 on an
/// 800 x 600 screen, one character 20 pixels, at y 500, 420 and 340.
/// </summary>
public class MUITests
{
	readonly ExampleScene scene;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from a fresh scene, and the
	/// one frame lets the scene's scripts run Start.
	/// </summary>
	public MUITests()
	{
		Game.Reset();
		scene = new ExampleScene();
		Game.Frames(1);
	}

	void Click(float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.mouseButtons[0] = true;
		Game.Frames(1);
		Input.mouseButtons[0] = false;
		Game.Frames(1);
	}

	void Type(string text)
	{
		Input.inputString = text;
		Game.Frames(1);
	}

	void Press(KeyCode key)
	{
		Input.keys.Add(key);
		Game.Frames(1);
		Input.keys.Remove(key);
		Game.Frames(10);
	}

	[Fact]
	public void ClickTypeMoveTheCursorAndEnter()
	{
		// Cursor trace: hello leaves it at 5, two lefts move it to 3, X gives helXlo with the
		// cursor at 4, Home and Delete give elXlo, then End, backspace and ! give elXl!. The
		// expected e-lXl! needs UpArrow to put the cursor at 0 before RightArrow moves it to 1;
		// the newline ends editing, so ignored is dropped.
		Click(300, 500);
		Type("hello");
		Press(KeyCode.LeftArrow);
		Press(KeyCode.LeftArrow);
		Type("X");
		Press(KeyCode.Home);
		Press(KeyCode.Delete);
		Press(KeyCode.End);
		Type("\b!");
		Press(KeyCode.UpArrow);
		Press(KeyCode.RightArrow);
		Type("-\n");
		Type("ignored");
		Assert.Equal("e-lXl!", scene.name.GetText());
		Assert.Equal("e-lXl!", scene.name.textMesh.text);
	}

	[Fact]
	public void LongTextScrollsAndIsClippedToTheFieldWidth()
	{
		// The field is 200 pixels wide at 20 pixels a character, so 10 characters show: the last
		// ten while the cursor is at the end, and the first ten after Home.
		Click(300, 500);
		Type("abcdefghijklmno");
		Assert.Equal("fghijklmno", scene.name.textMesh.text);
		Press(KeyCode.Home);
		Assert.Equal("abcdefghij", scene.name.textMesh.text);
	}

	[Fact]
	public void SecondClickPlacesTheCursorAndAClickElsewhereEndsEditing()
	{
		Click(300, 500);
		Type("hello");
		// x 245 is 45 pixels into the field, 2.25 characters, so the cursor lands after he.
		Click(245, 500);
		Type("X");
		Assert.Equal("heXllo", scene.name.GetText());
		Game.Frames(3);
		// A click outside every field ends editing, so Y goes nowhere.
		Click(100, 100);
		Type("Y");
		Assert.Equal("heXllo", scene.name.GetText());
	}

	[Fact]
	public void PasswordShowsStars()
	{
		Click(300, 420);
		Type("abc");
		// The mesh shows one star per character, while GetText returns the real text.
		Assert.Equal("***", scene.password.textMesh.text);
		Assert.Equal("abc", scene.password.GetText());
	}

	[Fact]
	public void TabMovesToTheNextActiveFieldAndWrapsToTheFirst()
	{
		// From Password, Tab goes to E-mail, and the next Tab wraps to Name.
		Click(300, 420);
		Press(KeyCode.Tab);
		Type("e");
		Press(KeyCode.Tab);
		Type("n");
		Assert.Equal(new[] { "n", "", "e" }, new[] { scene.name, scene.password, scene.email }.Select(f => f.GetText()));
	}

	[Fact]
	public void OsKeyboardKeepsTheTextOnDoneRestoresItOnCancelAndTranslatesThePlaceholder()
	{
		TouchScreenKeyboard.isSupported = true;
		// The placeholder is looked up in the texts table by its English text, and the 20 frames
		// let the OS keyboard open before it is read.
		Game.texts["Your name"] = "Dein Name";
		scene.name.text = "Bob";
		Click(300, 500);
		Game.Frames(20);
		TouchScreenKeyboard os = TouchScreenKeyboard.opened;
		Assert.Equal(new[] { "Bob", "Dein Name" }, new[] { os.text, os.placeholder });
		os.text = "Alice";
		// Finish(true) leaves the field at Bob, while Finish(false) below takes Alice.
		os.Finish(true);
		Game.Frames(1);
		Assert.Equal("Bob", scene.name.GetText());

		Click(300, 500);
		Game.Frames(20);
		TouchScreenKeyboard.opened.text = "Alice";
		TouchScreenKeyboard.opened.Finish(false);
		Game.Frames(1);
		Assert.Equal("Alice", scene.name.textMesh.text);

		// Password is clicked while Name still waits for its OS keyboard.
		Click(300, 500);
		// The keyboard that opens belongs to Password, so pw goes there and Name keeps Alice.
		Click(300, 420);
		Game.Frames(20);
		TouchScreenKeyboard.opened.text = "pw";
		TouchScreenKeyboard.opened.Finish(false);
		Game.Frames(1);
		Assert.Equal(new[] { "Alice", "pw" }, new[] { scene.name.GetText(), scene.password.GetText() });
	}

	[Fact]
	public void ScreenKeyboardTypesIntoItsFieldAndEnterHandsTheTextOver()
	{
		TouchScreenKeyboard.isSupported = true;
		scene.email.text = "a";
		Click(300, 340);
		Assert.True(scene.keyboard.gameObject.activeSelf);
		// Four key clicks on the on-screen keyboard leave aqe in its own field, and the click at
		// (590, 80) hands the text to E-mail and hides the keyboard.
		Click(220, 160);
		Click(260, 160);
		Click(580, 120);
		Click(300, 160);
		Assert.Equal("aqe", scene.keyboard.inputText.textMesh.text);
		Click(590, 80);
		Assert.Equal("aqe", scene.email.textMesh.text);
		Assert.False(scene.keyboard.gameObject.activeSelf);
	}

	[Fact]
	public void ProgramSetsAndReadsAFieldsText()
	{
		scene.name.text = "Bob";
		// Password's mesh is read only after UpdateText, while text set on Name shows on its mesh
		// without that call.
		scene.password.SetText("secret", 99);
		scene.password.UpdateText();
		Assert.Equal(new[] { "Bob", "******" }, new[] { scene.name.textMesh.text, scene.password.textMesh.text });
		Assert.Equal("secret", scene.password.GetText());
	}

	[Fact]
	public void FingersGetDownMoveUpAndClickOnlyWhenReleasedOverTheSameControl()
	{
		// Input.fingers maps finger ids to positions, and a finger held over the pad counts as one
		// active touch until it lifts.
		Input.fingers[0] = new Vector2(680, 100);
		string log = Game.Log(() => Game.Frames(1));
		Assert.Equal(1, MUI_Input_Multi.MUICount);
		Input.fingers[0] = new Vector2(690, 110);
		log += Game.Log(() => Game.Frames(1));
		Input.fingers.Clear();
		log += Game.Log(() => Game.Frames(1));
		// Lifting over the same control gives Up and then Click, and the count falls back to 0.
		Assert.Equal("TouchPad: Down|TouchPad: MoveSlider at 14.5, -9.5|TouchPad: Up|TouchPad: Click|", log.Replace(System.Environment.NewLine, "|"));
		Assert.Equal(0, MUI_Input_Multi.MUICount);

		Input.fingers[1] = new Vector2(680, 100);
		Input.fingers[2] = new Vector2(700, 100);
		Game.Frames(1);
		// Lifting finger 1 frees its slot, so finger 2 moves to touch index 0. Finger 2 has
		// meanwhile slid away from the pad, so its release gives no Click.
		Input.fingers.Remove(1);
		Input.fingers[2] = new Vector2(10, 10);
		Game.Frames(2);
		Assert.Equal(-1, MUI_Input_Multi.TouchIndexFromFinger(1));
		Assert.Equal(0, MUI_Input_Multi.TouchIndexFromFinger(2));
		Input.fingers.Clear();
		Assert.DoesNotContain("Click", Game.Log(() => Game.Frames(1)));
	}
}
