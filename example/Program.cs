/*
 * Drives the example scene from standard input. Command-line flags set the OS keyboard support,
 * the Android SDK value and Platform's fields, then the scene is built and the colliders' screen
 * rectangles and the keyboard rows are printed. After that each input line becomes one frame: its
 * commands, split by ';', go through Run, then Engine.Frame advances the frame and Print writes
 * what changed. texts, shown and joystick last across frames: texts feeds the translation
 * delegates given to ControllerInput, shown holds the last printed values, and joystick is the one
 * that the joy commands act on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;

/// <summary>
/// The engine's part: builds the scene, then runs one frame for each line of standard input and
/// prints what changed on the screen. See README.md for the flags and the line format.
/// </summary>
static class Program
{
	/// <summary>
	/// Filled by the "trl" command and read through ControllerInput.Trl_Has and Trl_Get, so a
	/// translation added on one line is found by any later lookup.
	/// </summary>
	static readonly Dictionary<string, string> texts = new Dictionary<string, string>();
	/// <summary>
	/// Last printed value for each label; Print writes only entries that differ from it, so the
	/// first frame writes them all.
	/// </summary>
	static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
	/// <summary>
	/// Null until "joy attach": an axis or button command before that throws and is reported as a
	/// failed command. After "joy detach" it stays set, so Print still shows its motors.
	/// </summary>
	static Joystick joystick;

	static void Main(string[] args)
	{
		// Makes float.Parse and ToString use '.' as the decimal separator on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// "--sdk=28" loses its dashes and splits into "sdk" and "28".
		foreach(string[] flag in args.Select(a => a.TrimStart('-').Split('=')))
		{
			// Any other name must be a public static bool field of Platform, set by reflection.
			if(flag[0] == "touchKeyboard")
				TouchScreenKeyboard.isSupported = bool.Parse(flag[1]);
			else if(flag[0] == "sdk")
				AndroidJavaClass.statics["android.os.Build$VERSION.SDK_INT"] = int.Parse(flag[1]);
			else if(typeof(Platform).GetField(flag[0]) != null)
				typeof(Platform).GetField(flag[0]).SetValue(null, bool.Parse(flag[1]));
			else
				Console.WriteLine("unknown flag: " + flag[0]);
		}
		ControllerInput.Trl_Has = texts.ContainsKey;
		ControllerInput.Trl_Get = key => texts[key];
		ExampleScene scene = new ExampleScene();
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		ControllerInput.ForceCreate();
		// The screen keyboard's object starts inactive, so its collider is appended by hand.
		foreach(BoxCollider box in UnityEngine.Object.FindObjectsOfType<BoxCollider>().Append(scene.keyboard.GetComponent<BoxCollider>()))
		{
			Bounds b = box.bounds;
			// World units to pixels: 20 pixels a unit, origin at the screen center (400, 300). The
			// Name field's box, x -10..0 and y 9..11, prints as x 200..400, y 480..520.
			Console.WriteLine(box.gameObject.name + ": x " + (400 + b.min.x * 20) + ".." + (400 + b.max.x * 20) + ", y " + (300 + b.min.y * 20) + ".." + (300 + b.max.y * 20));
		}
		// Backspace and Enter keys would break the line, so they print as <BS> and <Enter>.
		Console.WriteLine("ScreenKeyboard rows, top to bottom: " + string.Join(" | ", scene.keyboard.keyRows).Replace("\b", "<BS>").Replace("\n", "<Enter>"));

		string line;
		// Every line, even an empty one, runs one frame; the loop ends when input ends.
		for(int frame = 1; (line = Console.ReadLine()) != null; ++frame)
		{
			// A "wait" command on the line replaces this; the last one wins.
			float deltaTime = 0.02f;
			foreach(string command in line.Split(';'))
			{
				string[] w = command.Trim().Split(' ');
				// Everything after the first word and one space, spaces kept: "type hello world"
				// gives "hello world". Math.Min keeps a one-word command such as "language" from
				// reading past its end, giving an empty string.
				string rest = command.TrimStart().Substring(Math.Min(w[0].Length + 1, command.TrimStart().Length));
				try
				{
					// Parsed before Run; a missing or bad number throws and is reported like any
					// failed command.
					deltaTime = w[0] == "wait" ? float.Parse(w[1]) : deltaTime;
					Run(w, rest, scene);
				}
				catch(Exception e)
				{
					// A failing command does not stop the other commands on the line or the frame.
					Console.WriteLine("can't run \"" + command.Trim() + "\": " + e.Message);
				}
			}
			// Runs only after all of the line's commands have set the input.
			Engine.Frame(deltaTime);
			Print(frame, scene);
		}
	}

	static void Run(string[] w, string rest, ExampleScene scene)
	{
		switch(w[0])
		{
		case "": case "wait": break;
		// The two-character escapes \b and \n become Backspace and Enter characters.
		case "type": Input.inputString += rest.Replace("\\b", "\b").Replace("\\n", "\n"); break;
		// Replaces the whole held set; "hold" with no key names releases every key.
		case "hold":
			Input.keys.Clear();
			foreach(string key in w.Skip(1))
				Input.keys.Add(Enum.Parse<KeyCode>(key));
			break;
		case "mouse":
			Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
			// An optional fourth word sets button 0: "down" presses it, any other word releases
			// it; without one the button keeps its state.
			Input.mouseButtons[0] = w.Length > 3 ? w[3] == "down" : Input.mouseButtons[0];
			break;
		case "touch":
			// "touch 0:100,200 1:300,200" puts fingers 0 and 1 at those pixels; "touch" alone
			// lifts them all.
			Input.fingers.Clear();
			foreach(string[] f in w.Skip(1).Select(t => t.Split(':', ',')))
				Input.fingers[int.Parse(f[0])] = new Vector2(float.Parse(f[1]), float.Parse(f[2]));
			break;
		case "joy":
			if(w[1] == "attach")
				ReInput.AttachJoystick(joystick = new Joystick { motorLevels = new float[w.Length > 2 ? int.Parse(w[2]) : 0] });
			else if(w[1] == "detach")
				ReInput.DetachJoystick(joystick);
			else if(w[1] == "axis")
				joystick.axes[int.Parse(w[2])] = float.Parse(w[3]);
			else
				joystick.buttons[int.Parse(w[2])] = w[3] == "1";
			break;
		case "os":
			if(w[1] == "type")
				TouchScreenKeyboard.opened.text = rest.Substring(5);
			else
				TouchScreenKeyboard.opened.Finish(w[1] == "cancel");
			break;
		// "trl Hello=Hallo" maps the key Hello to Hallo; text after a second '=' is dropped.
		case "trl": texts[rest.Split('=')[0]] = rest.Split('=')[1]; break;
		case "language": ControllerInput.OnChangedLanguage(); break;
		case "enable": ControllerInput.SetEnabled(w[1] == "1"); break;
		case "label": Console.WriteLine("label: " + ControllerInput.GetActionControlText(Enum.Parse<ControllerInput.eAction>(w[1]))); break;
		case "setup": Console.WriteLine("setup opened: " + ControllerInput.OpenControlsSetup(() => Console.WriteLine("setup callback"))); break;
		case "close": UnityEngine.Object.FindObjectsOfType<ControlMapper>()[0].Close(true); break;
		case "hit": ControllerInput.OnHit(); break;
		case "rocket": ControllerInput.OnLaunchRocket(); break;
		case "android": Console.WriteLine("Android version: " + Platform.GetAndroidVersion()); break;
		case "info":
			string[] m = rest.Split('|');
			CloudSave_CoroutineCallback status = new CloudSave_CoroutineCallback_InfoOnly(new StatusLine());
			if(m.Length > 1)
				status.InfoMessage(m[0], m[1]);
			else
				status.InfoMessage(m[0]);
			break;
		case "set": case "get": case "update":
			// Found by object name ("Name", "Password", "E-mail"); as words split on spaces, a
			// value set here cannot hold a space.
			MUI_InputText field = new[] { scene.name, scene.password, scene.email }.First(f => f.gameObject.name == w[1]);
			if(w[0] == "get")
				Console.WriteLine(w[1] + " GetText: " + field.GetText());
			else if(w[0] == "update")
				field.UpdateText();
			else if(w.Length > 3)
				field.SetText(w[2], int.Parse(w[3]));
			else
				field.text = w.Length > 2 ? w[2] : string.Empty;
			break;
		default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// Each field's text with '|' where its cursor stands, the keyboards, the input state and the
	/// fingers, where they changed.
	/// </summary>
	static void Print(int frame, ExampleScene scene)
	{
		Dictionary<string, string> now = new Dictionary<string, string>();
		foreach(MUI_InputText field in new[] { scene.name, scene.password, scene.email, scene.keyboard.inputText })
		{
			string text = field.textMesh.text;
			foreach(Transform t in field.transform)
			{
				if(t.gameObject.name == "Cursor")
					text = text.Insert(Math.Clamp((int)Math.Round(t.position.x + 0.5f - field.textMesh.transform.position.x), 0, text.Length), "|");
			}
			now[field.gameObject.name] = "\"" + text + "\"";
		}
		TouchScreenKeyboard os = TouchScreenKeyboard.opened;
		// An OS keyboard that was finished stays in opened but is no longer active, so it shows as
		// closed.
		now["OS keyboard"] = os == null || !os.active ? "closed" : "\"" + os.text + "\" placeholder \"" + os.placeholder + "\"" + (os.secure ? " secure" : "") + " " + os.type;
		now["screen keyboard"] = scene.keyboard.gameObject.activeSelf ? "open" : "closed";
		Vector2 fly = ControllerInput.GetFlyVector();
		now["fly"] = fly.x.ToString("0.00") + ", " + fly.y.ToString("0.00") + "  roll " + ControllerInput.GetHeadRoll().ToString("0.00") + "  speed " + ControllerInput.GetSpeed().ToString("0.00");
		// Each name must match a public static parameterless bool method Get<name> of
		// ControllerInput; only those that return true are listed.
		now["buttons"] = string.Join(" ", new[] { "Fire1", "Fire2", "Shift", "AutoFollow", "RotatePilot", "SwitchEnergyMode", "SwitchRocketsMode", "Menu", "UI_OK" }
			.Where(b => (bool)typeof(ControllerInput).GetMethod("Get" + b).Invoke(null, null)));
		now["devices"] = string.Join(" ", new[] { "Mouse", "MouseWithMappedFlySteering", "Joystick", "JoystickWithMappedFlySteering", "JoystickWithMappedSpeed", "JoystickWithMappedHeadRoll", "JoystickSupportingVibration" }
			.Where(d => (bool)typeof(ControllerInput).GetMethod("HaveAttached" + d).Invoke(null, null)))
			+ (joystick == null ? "" : "  motors " + string.Join(" ", joystick.motorLevels));
		// Finger slots 0 to 9 that hold an MUI object.
		now["fingers"] = string.Join(" ", Enumerable.Range(0, 10).Where(i => MUI_Input_Multi.MUIObjects[i]).Select(i => i + ":" + MUI_Input_Multi.MUIObjects[i].name + " touch " + MUI_Input_Multi.TouchIndexFromFinger(i)))
			+ "  count " + MUI_Input_Multi.MUICount;
		// Compares with the values from the last frame before shown is overwritten below.
		foreach(KeyValuePair<string, string> item in now.Where(i => !shown.ContainsKey(i.Key) || shown[i.Key] != i.Value))
			Console.WriteLine("#" + frame + " " + item.Key + ": " + item.Value);
		foreach(KeyValuePair<string, string> item in now)
			shown[item.Key] = item.Value;
	}

	/// <summary>
	/// The game's status line, which shows the cloud save's messages.
	/// </summary>
	class StatusLine : CloudSave_CoroutineCallback
	{
		public void OnStartCoroutine(CloudSave_ServerCoroutine coroutine) { Console.WriteLine("status: request started"); }
		public void OnEndCoroutine(CloudSave_ServerCoroutine coroutine) { Console.WriteLine("status: request ended"); }
		public void InfoMessage(string strMsg) { Console.WriteLine("status: " + strMsg); }
		public void InfoMessage(string strMsg1, string strMsg2) { Console.WriteLine("status: " + strMsg1 + " - " + strMsg2); }
	}
}
