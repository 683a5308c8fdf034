/*
 * Drives ControllerInput through the stub engine: each test resets the scene with Game, creates
 * the input object, steps frames, then reads actions, device queries, binding labels and the
 * controls screen. Keys, mouse and pads are set on the stub Input and ReInput before the frames
 * that read them. The controls screen is checked through what it writes to the console, which
 * Game.Log captures.
 */
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using Xunit;
using A = ControllerInput.eAction;

public class ControllerInputTests
{
	[Fact]
	public void CreatesFromThePrefabAndGivesNeutralValuesUntilReadyOrWhileDisabled()
	{
		// Space stays held for the whole test, and the asserts fix creation at the third frame
		// after ForceCreate, with fire1 false until then.
		Game.Reset();
		Input.keys.Add(KeyCode.Space);
		ControllerInput.ForceCreate();
		Game.Frames(2);
		Assert.False(ControllerInput.IsCreated());
		Assert.False(ControllerInput.GetFire1());
		Game.Frames(1);
		Assert.True(ControllerInput.IsCreated());
		Assert.True(ControllerInput.GetFire1());

		// While disabled, every query gives its neutral value: no fire, no mouse, an empty label
		// and a refused setup screen.
		ControllerInput.SetEnabled(false);
		Assert.False(ControllerInput.GetFire1() || ControllerInput.HaveAttachedMouse());
		Assert.Equal(string.Empty, ControllerInput.GetActionControlText(A.fire1));
		Assert.False(ControllerInput.OpenControlsSetup(null));
		ControllerInput.SetEnabled(true);
		Assert.True(ControllerInput.GetFire1());
	}

	[Fact]
	public void FlyVectorTakesKeysAndJoystickAndTheMouseFillsOnlyAnAxisAtZero()
	{
		// StartInput has already run three frames, so the input object exists. The mouse sits 150
		// pixels above the centre of the 600-high screen and the expected y is 0.5, while key A
		// gives x -1.
		Game.StartInput();
		Input.keys.Add(KeyCode.A);
		Input.mousePosition = new Vector3(400, 450, 0);
		Game.Frames(2);
		Assert.Equal(new Vector2(-1, 0.5f), ControllerInput.GetFlyVector());

		Joystick pad = new Joystick();
		ReInput.AttachJoystick(pad);
		pad.axes[1] = -0.25f;
		Game.Frames(1);
		Assert.Equal(new Vector2(-1, -0.25f), ControllerInput.GetFlyVector());
		// With the pad still attached, a zero axis yields 0 rather than the mouse's 0.5, and
		// detaching the pad brings the mouse value back.
		pad.axes[1] = 0;
		Game.Frames(1);
		Assert.Equal(new Vector2(-1, 0), ControllerInput.GetFlyVector());

		ReInput.DetachJoystick(pad);
		Game.Frames(1);
		Assert.Equal(new Vector2(-1, 0.5f), ControllerInput.GetFlyVector());
	}

	[Fact]
	public void AxesAndButtonsHeldOrOnlyOnTheFramePressed()
	{
		Game.StartInput();
		Joystick pad = new Joystick();
		ReInput.AttachJoystick(pad);
		// The keys are never removed, so the second frame still sees them held: shift stays true,
		// while rotate pilot is true only on the first frame.
		pad.axes[3] = -0.5f;
		Input.keys.Add(KeyCode.E);
		Input.keys.Add(KeyCode.T);
		Input.keys.Add(KeyCode.LeftShift);
		Game.Frames(1);
		Assert.Equal(1, ControllerInput.GetHeadRoll());
		Assert.Equal(-0.5f, ControllerInput.GetSpeed());
		Assert.True(ControllerInput.GetRotatePilot() && ControllerInput.GetShift());
		Game.Frames(1);
		Assert.False(ControllerInput.GetRotatePilot());
		Assert.True(ControllerInput.GetShift());
	}

	[Fact]
	public void DevicesAndMobileBuildsDetachKeyboardAndMouse()
	{
		Game.StartInput();
		Assert.True(ControllerInput.HaveAttachedMouseWithMappedFlySteering());
		Assert.False(ControllerInput.HaveAttachedJoystick());
		// Two motor levels make the pad count as able to vibrate.
		ReInput.AttachJoystick(new Joystick { motorLevels = new float[2] });
		Assert.True(ControllerInput.HaveAttachedJoystickWithMappedFlySteering() && ControllerInput.HaveAttachedJoystickWithMappedSpeed()
			&& ControllerInput.HaveAttachedJoystickWithMappedHeadRoll() && ControllerInput.HaveAttachedJoystickSupportingVibration());

		// StartInput resets the scene as a mobile build, and then Space and a mouse at the
		// screen's corner give no fire and a zero fly vector.
		Game.StartInput(mobile: true);
		Input.keys.Add(KeyCode.Space);
		Input.mousePosition = new Vector3(800, 600, 0);
		Game.Frames(1);
		Assert.False(ControllerInput.HaveAttachedMouse() || ControllerInput.GetFire1());
		Assert.Equal(new Vector2(0, 0), ControllerInput.GetFlyVector());
	}

	[Fact]
	public void BindingLabelPrefersJoystickOverMouseOverKeyboardAndIsTranslated()
	{
		Game.StartInput();
		// Labels go through the texts table: shift's key is translated, and fire1 shows the pad
		// button once a pad is attached, and the mouse button before that.
		Game.texts["tKeyName_LeftShift"] = "Umschalt";
		Assert.Equal("Umschalt", ControllerInput.GetActionControlText(A.shift));
		Assert.Equal("Left Mouse Button", ControllerInput.GetActionControlText(A.fire1));
		ReInput.AttachJoystick(new Joystick());
		Assert.Equal("Button 0", ControllerInput.GetActionControlText(A.fire1));
	}

	[Fact]
	public void KeyNamesKeepTrailingPlusAndSpaces()
	{
		Game.Reset();
		Game.texts["tKeyName_Ctrl"] = "Strg";
		Game.texts["tKeyName_LeftShift"] = "Umschalt";
		// A trailing plus is a key name, not a separator, and the spaces beside each plus survive;
		// Tab has no entry and stays as it is.
		Assert.Equal("Strg++", ControllerInput.TranslateControlKeyName("Ctrl++"));
		Assert.Equal("Strg+ Umschalt +Tab", ControllerInput.TranslateControlKeyName("Ctrl+ Left Shift +Tab"));
	}

	[Fact]
	public void ControlsSetupRunsTheCallbackOncePerOpenAndHidesPanelsOnMobile()
	{
		Game.StartInput(mobile: true);
		// FindObjectsOfType sees only objects active in the hierarchy, so the mapper must be
		// active after StartInput.
		ControlMapper mapper = Object.FindObjectsOfType<ControlMapper>()[0];
		int closed = 0;
		string opened = Game.Log(() => ControllerInput.OpenControlsSetup(() => ++closed));
		Assert.DoesNotContain("Keyboard", opened);
		// A second Close without a new open must not call the callback again.
		mapper.Close(true);
		mapper.Close(true);
		Assert.Equal(1, closed);
		ControllerInput.OpenControlsSetup(() => ++closed);
		mapper.Close(true);
		Assert.Equal(2, closed);
	}

	[Fact]
	public void TranslatesTheSetupScreenAndActionNamesFromTheOriginals()
	{
		Game.Reset();
		// The texts are set before ForceCreate. fire1_Pos has an entry, yet the screen shows only
		// the action name for fire1, and FlyHorizontal's negative side keeps its English name.
		Game.texts["tRI_title"] = "Steuerung";
		Game.texts["tAI_fire1"] = "Feuer 1";
		Game.texts["tAI_FlyHorizontal_Pos"] = "Rechts";
		Game.texts["tAI_fire1_Pos"] = "unused";
		ControllerInput.ForceCreate();
		Game.Frames(3);
		string screen = Game.Log(() => ControllerInput.OpenControlsSetup(null));
		Assert.Contains("Steuerung: Keyboard | Mouse | Controller: Fly horizontal (Rechts/Left)", screen);
		Assert.Contains(", Feuer 1, ", screen);

		// Once the title's entry is gone, OnChangedLanguage must bring back the English title.
		Game.texts.Remove("tRI_title");
		ControllerInput.OnChangedLanguage();
		Assert.StartsWith("Controls:", Game.Log(() => ControllerInput.OpenControlsSetup(null)));
	}
}
