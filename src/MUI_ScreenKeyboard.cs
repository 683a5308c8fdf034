using UnityEngine;

/// <summary>
/// The in-game keyboard: its keys type into its own text field, and Enter hands the text to the
/// field it was shown for. Its one "MUI" collider covers the key rows, which share its height
/// equally, each row's keys sharing its width equally.
/// </summary>
public class MUI_ScreenKeyboard : MonoBehaviour
{
	public MUI_InputText inputText;
	public string[] keyRows = { "1234567890", "qwertyuiop", "asdfghjkl\b", "zxcvbnm .@\n" };

	protected MUI_InputText targetField;

	void Awake()
	{
		inputText.SetIsInputOfScreenKeyboard(this);
		if(Platform.keyboardAvailable)
			inputText.SetAllowInputInScreenKeyboard();
	}

	public void Show(MUI_InputText field)
	{
		targetField = field;
		gameObject.SetActive(true);
		inputText.text = field.GetText();
		inputText.SetKeyboardInputActive(true);
	}

	/// <summary>
	/// The key under the hit point: '\n' is Enter, '\b' Backspace.
	/// </summary>
	void Click()
	{
		Bounds bounds = GetComponent<BoxCollider>().bounds;
		int row = Mathf.Clamp((int)((bounds.max.y - MUI_Input.hitPointMUI.y) / bounds.size.y * keyRows.Length), 0, keyRows.Length - 1);
		string keys = keyRows[row];
		char key = keys[Mathf.Clamp((int)((MUI_Input.hitPointMUI.x - bounds.min.x) / bounds.size.x * keys.Length), 0, keys.Length - 1)];
		if(key == '\n')
			OnInputEnter();
		else
			inputText.AddScreenKeyboardInput(key);
	}

	public void OnInputEnter()
	{
		targetField.text = inputText.GetText();
		gameObject.SetActive(false);
	}
}
