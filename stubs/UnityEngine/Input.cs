// Stand-in for UnityEngine's input, OS keyboard, time, screen, log and Java calls: not Unity, only
// what the project calls. The host sets each frame's device state; "down" and "up" come from the
// change since the last frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow, Home, End,
		LeftShift, LeftControl, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool mousePresent = true;
		public static Vector3 mousePosition;
		public static string inputString = string.Empty;
		public static Touch[] touches = new Touch[0];
		/// <summary>
		/// The host's: keys and mouse buttons held, and fingers on the screen, this frame.
		/// </summary>
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly bool[] mouseButtons = new bool[3];
		public static readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
		static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		static bool[] lastMouseButtons = new bool[3];
		static List<Touch> touchList = new List<Touch>();

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !lastKeys.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return mouseButtons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouseButtons[button] && !lastMouseButtons[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !mouseButtons[button] && lastMouseButtons[button];
		}

		/// <summary>
		/// A lifted finger stays one frame as Ended, then leaves, and the touches after it move up.
		/// </summary>
		internal static void BeginFrame()
		{
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended);
			for(int i = 0; i < touchList.Count; ++i)
			{
				Touch t = touchList[i];
				Vector2 pos;
				if(!fingers.TryGetValue(t.fingerId, out pos))
					t.phase = TouchPhase.Ended;
				else
					t.phase = pos.x == t.position.x && pos.y == t.position.y ? TouchPhase.Stationary : TouchPhase.Moved;
				t.position = t.phase == TouchPhase.Ended ? t.position : pos;
				touchList[i] = t;
			}
			foreach(KeyValuePair<int, Vector2> f in fingers)
			{
				if(!touchList.Exists(t => t.fingerId == f.Key))
					touchList.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Began });
			}
			touches = touchList.ToArray();
		}

		internal static void EndFrame()
		{
			lastKeys = new HashSet<KeyCode>(keys);
			mouseButtons.CopyTo(lastMouseButtons, 0);
			inputString = string.Empty;
		}

		internal static void Clear()
		{
			keys.Clear();
			fingers.Clear();
			touchList.Clear();
			Array.Clear(mouseButtons);
			BeginFrame();
			EndFrame();
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default,
		EmailAddress,
	}

	/// <summary>
	/// The device's OS keyboard: the host types into the one that Open gave, then finishes it.
	/// </summary>
	public class TouchScreenKeyboard
	{
		public static bool isSupported;
		public static bool hideInput;
		public static TouchScreenKeyboard opened;
		public string text;
		public bool active = true;
		public bool done;
		public bool wasCanceled;
		public string placeholder;
		public TouchScreenKeyboardType type;
		public bool secure;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return opened = new TouchScreenKeyboard { text = text, type = keyboardType, secure = secure, placeholder = textPlaceholder };
		}

		public void Finish(bool cancel)
		{
			active = false;
			done = !cancel;
			wasCanceled = cancel;
		}
	}

	public static class Time
	{
		public static float time;
		public static float unscaledTime;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	/// <summary>
	/// Java's static fields, from a table that the host fills with "class.field" keys.
	/// </summary>
	public class AndroidJavaClass : IDisposable
	{
		public static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
		string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)statics[className + "." + fieldName];
		}

		public void Dispose()
		{
		}
	}
}
