// Stand-in for Rewired's ControlMapper screen: not Rewired, only what the project calls. Opening and
// closing show in the log with the screen's texts, its panels and the actions' names.
using System;
using System.Linq;
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
	/// <summary>
	/// The screen's texts, each in a private string field.
	/// </summary>
	public class LanguageData : ScriptableObject
	{
		string _title = "Controls";
		string _keyboard = "Keyboard";
		string _mouse = "Mouse";
		string _joystick = "Controller";
		string _closed = "closed";

		internal string Screen(bool showKeyboard, bool showMouse)
		{
			string names = string.Join(", ", ReInput.mapping.actions.Select(a => a.descriptiveName + (a.positiveDescriptiveName.Length > 0 ? " (" + a.positiveDescriptiveName + "/" + a.negativeDescriptiveName + ")" : string.Empty)));
			return _title + ": " + (showKeyboard ? _keyboard + " | " : string.Empty) + (showMouse ? _mouse + " | " : string.Empty) + _joystick + ": " + names;
		}

		internal string Closed()
		{
			return _title + " " + _closed;
		}
	}

	public class ControlMapper : MonoBehaviour
	{
		public bool showKeyboard = true;
		public bool showMouse = true;
		public LanguageData language = new LanguageData();
		public event Action onScreenClosed;

		public void Open()
		{
			Debug.Log(language.Screen(showKeyboard, showMouse));
		}

		/// <summary>
		/// What the screen's close button calls.
		/// </summary>
		public void Close(bool save)
		{
			Debug.Log(language.Closed());
			onScreenClosed?.Invoke();
		}
	}
}
