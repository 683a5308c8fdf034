using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// What the game and the engine do around the scripts: a clean scene, the translation table
/// behind Trl_Has and Trl_Get, a desktop or mobile build, and frames.
/// </summary>
static class Game
{
	public static readonly Dictionary<string, string> texts = new Dictionary<string, string>();

	public static void Reset(bool mobile = false)
	{
		Engine.Unload();
		texts.Clear();
		ControllerInput.Trl_Has = texts.ContainsKey;
		ControllerInput.Trl_Get = key => texts[key];
		Platform.android = mobile;
		TouchScreenKeyboard.isSupported = false;
		Screen.width = 800;
		Screen.height = 600;
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
	}

	public static void StartInput(bool mobile = false)
	{
		Reset(mobile);
		ControllerInput.ForceCreate();
		Frames(3);
	}

	public static void Frames(int count, float deltaTime = 0.02f)
	{
		for(int i = 0; i < count; ++i)
			Engine.Frame(deltaTime);
	}

	/// <summary>
	/// What the scripts write to the log while the action runs.
	/// </summary>
	public static string Log(System.Action action)
	{
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		action();
		System.Console.SetOut(console);
		return log.ToString();
	}
}
