using UnityEngine;

/// <summary>
/// Child object of a text field: shows the in-game screen keyboard for that field.
/// </summary>
public class MUI_Show_ScreenKeyboard : MonoBehaviour
{
	public MUI_ScreenKeyboard screenKeyboard;

	public void Click()
	{
		screenKeyboard.Show(transform.parent.GetComponent<MUI_InputText>());
	}
}
