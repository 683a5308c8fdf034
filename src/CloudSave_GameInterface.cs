using UnityEngine;

/// <summary>
/// The game's side of the cloud save code: texts shown to the player go through the game's
/// translation.
/// </summary>
public class CloudSave_GameInterface : MonoBehaviour
{
	public static CloudSave_GameInterface instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The text itself is the translation key; without a translation it is shown as it is.
	/// </summary>
	public string TranslateText(string text)
	{
		if(ControllerInput.Trl_Has(text))
			return ControllerInput.Trl_Get(text);
		return text;
	}
}
