// Stand-in for the Rewired input asset: not Rewired, only what the project calls. InputManager loads
// the project's input configuration, Resources/Rewired/InputData.txt, and updates player 0 each
// frame from UnityEngine.Input's keyboard and mouse and from the joysticks that the host attaches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Mouse,
		Joystick,
	}

	public class InputAction
	{
		public readonly string name;
		string _descriptiveName;
		string _positiveDescriptiveName = string.Empty;
		string _negativeDescriptiveName = string.Empty;

		/// <summary>
		/// From a configuration line: action, name, type, descriptive name, positive and negative
		/// names.
		/// </summary>
		internal InputAction(string[] fields)
		{
			name = fields[1];
			_descriptiveName = fields[3];
			if(fields.Length > 5)
			{
				_positiveDescriptiveName = fields[4];
				_negativeDescriptiveName = fields[5];
			}
		}

		public string descriptiveName
		{
			get { return _descriptiveName; }
		}

		public string positiveDescriptiveName
		{
			get { return _positiveDescriptiveName; }
		}

		public string negativeDescriptiveName
		{
			get { return _negativeDescriptiveName; }
		}
	}

	public class ControllerMap
	{
		public ControllerType controllerType;
	}

	public class ActionElementMap
	{
		static readonly string[] mouseElements = { "Mouse Horizontal", "Mouse Vertical", "Left Mouse Button", "Right Mouse Button" };
		static readonly string[] joystickAxes = { "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y" };
		const float mouseSensitivity = 0.01f;
		public ControllerMap controllerMap;
		public string elementIdentifierName;
		internal string actionName;
		Joystick joystick;
		float sign;
		bool axis;
		int index;

		/// <summary>
		/// From a configuration line: controller type, action, element and an optional "-" for the
		/// negative side.
		/// </summary>
		internal ActionElementMap(string[] fields, Joystick joystick)
		{
			controllerMap = new ControllerMap { controllerType = Enum.Parse<ControllerType>(fields[0]) };
			actionName = fields[1];
			elementIdentifierName = fields[2];
			sign = fields.Length > 3 && fields[3] == "-" ? -1 : 1;
			this.joystick = joystick;
			if(joystick != null)
			{
				index = Array.IndexOf(joystickAxes, elementIdentifierName);
				axis = index >= 0;
				if(!axis)
					index = int.Parse(elementIdentifierName.Substring("Button ".Length));
			}
			else if(controllerMap.controllerType == ControllerType.Mouse)
			{
				index = Array.IndexOf(mouseElements, elementIdentifierName);
				axis = index < 2;
				index -= axis ? 0 : 2;
			}
			else
			{
				index = (int)Enum.Parse<KeyCode>(elementIdentifierName.Replace(" ", string.Empty));
			}
		}

		internal float Value(Vector3 mouseDelta)
		{
			float value;
			if(joystick != null)
				value = axis ? joystick.axes[index] : joystick.buttons[index] ? 1 : 0;
			else if(controllerMap.controllerType == ControllerType.Mouse)
				value = axis ? (index == 0 ? mouseDelta.x : mouseDelta.y) * mouseSensitivity : Input.GetMouseButton(index) ? 1 : 0;
			else
				value = Input.GetKey((KeyCode)index) ? 1 : 0;
			return value * sign;
		}
	}

	/// <summary>
	/// A joystick that the host attaches, moves and detaches; motorLevels shows its vibration.
	/// </summary>
	public class Joystick
	{
		public readonly float[] axes = new float[4];
		public readonly bool[] buttons = new bool[16];
		public float[] motorLevels = new float[0];
		internal List<ActionElementMap> maps;

		public bool supportsVibration
		{
			get { return motorLevels.Length > 0; }
		}

		public int vibrationMotorCount
		{
			get { return motorLevels.Length; }
		}
	}

	/// <summary>
	/// A player's controllers and, through maps, their element maps: keyboard, mouse, joysticks.
	/// </summary>
	public class ControllerHelper
	{
		public bool hasKeyboard = true;
		public bool hasMouse = true;
		public readonly List<Joystick> Joysticks = new List<Joystick>();
		internal List<ActionElementMap> keyboardMaps = new List<ActionElementMap>();
		internal List<ActionElementMap> mouseMaps = new List<ActionElementMap>();

		public int joystickCount
		{
			get { return Joysticks.Count; }
		}

		public ControllerHelper maps
		{
			get { return this; }
		}

		/// <summary>
		/// skipDisabledMaps is ignored here and in ElementMapsWithAction; Rewired leaves out
		/// disabled maps when it is true.
		/// </summary>
		public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps)
		{
			return ElementMapsWithAction(actionName, skipDisabledMaps).FirstOrDefault(m => m.controllerMap.controllerType == controllerType);
		}

		public IList<ActionElementMap> ElementMapsWithAction(string actionName, bool skipDisabledMaps)
		{
			return All().Where(m => m.actionName == actionName).ToList();
		}

		internal IEnumerable<ActionElementMap> All()
		{
			return (hasKeyboard ? keyboardMaps : new List<ActionElementMap>())
				.Concat(hasMouse ? mouseMaps : new List<ActionElementMap>())
				.Concat(Joysticks.SelectMany(j => j.maps));
		}
	}

	public class Player
	{
		public readonly ControllerHelper controllers = new ControllerHelper();
		Dictionary<string, float> values = new Dictionary<string, float>();
		Dictionary<string, float> lastValues = new Dictionary<string, float>();
		Dictionary<string, ControllerType> sources = new Dictionary<string, ControllerType>();

		public float GetAxis(string actionName)
		{
			return values.GetValueOrDefault(actionName);
		}

		public bool GetButton(string actionName)
		{
			return GetAxis(actionName) != 0;
		}

		public bool GetButtonDown(string actionName)
		{
			return GetButton(actionName) && lastValues.GetValueOrDefault(actionName) == 0;
		}

		/// <summary>
		/// True when an element of that controller type gives the action's current value.
		/// </summary>
		public bool IsCurrentInputSource(string actionName, ControllerType controllerType)
		{
			return GetButton(actionName) && sources[actionName] == controllerType;
		}

		/// <summary>
		/// duration is ignored: the level stays until it is set again, whereas Rewired stops a
		/// motor once a positive duration has passed.
		/// </summary>
		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			foreach(Joystick j in controllers.Joysticks)
				j.motorLevels[motorIndex] = motorLevel;
		}

		/// <summary>
		/// Each action takes the value of largest size among its element maps.
		/// </summary>
		internal void Update(Vector3 mouseDelta)
		{
			lastValues = values;
			values = new Dictionary<string, float>();
			foreach(ActionElementMap map in controllers.All())
			{
				float value = map.Value(mouseDelta);
				if(Math.Abs(value) > Math.Abs(values.GetValueOrDefault(map.actionName)))
				{
					values[map.actionName] = value;
					sources[map.actionName] = map.controllerMap.controllerType;
				}
			}
		}
	}

	/// <summary>
	/// The loaded input configuration: its actions, its maps and player 0.
	/// </summary>
	public class UserData
	{
		internal readonly Player player = new Player();
		internal readonly List<InputAction> actions = new List<InputAction>();
		internal readonly List<string[]> joystickMaps = new List<string[]>();
		Vector3 lastMousePosition = Input.mousePosition;

		internal UserData(string file)
		{
			foreach(string[] fields in File.ReadAllLines(file).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('\t')))
			{
				if(fields[0] == "action")
					actions.Add(new InputAction(fields));
				else if(fields[0] == "Joystick")
					joystickMaps.Add(fields);
				else
					(fields[0] == "Keyboard" ? player.controllers.keyboardMaps : player.controllers.mouseMaps).Add(new ActionElementMap(fields, null));
			}
		}

		/// <summary>
		/// Only player 0 exists here, any other id gives null; Rewired returns whichever configured
		/// player has that id.
		/// </summary>
		public Player GetPlayer(int playerId)
		{
			return playerId == 0 ? player : null;
		}

		public InputAction GetAction(string actionName)
		{
			return actions.Find(a => a.name == actionName);
		}

		internal void Update()
		{
			player.Update(Input.mousePosition - lastMousePosition);
			lastMousePosition = Input.mousePosition;
		}
	}

	public static class ReInput
	{
		internal static UserData data;

		public static UserData players
		{
			get { return data; }
		}

		public static UserData mapping
		{
			get { return data; }
		}

		/// <summary>
		/// The host's: a joystick attached goes to player 0 with the configuration's joystick maps.
		/// </summary>
		public static void AttachJoystick(Joystick joystick)
		{
			joystick.maps = data.joystickMaps.Select(f => new ActionElementMap(f, joystick)).ToList();
			data.player.controllers.Joysticks.Add(joystick);
		}

		public static void DetachJoystick(Joystick joystick)
		{
			data.player.controllers.Joysticks.Remove(joystick);
		}
	}

	public class InputManager : MonoBehaviour
	{
		void Awake()
		{
			// Rewired reads its configuration from the data kept on its InputManager, not from a
			// text file.
			ReInput.data = new UserData(Path.Combine(AppContext.BaseDirectory, "Resources", "Rewired", "InputData.txt"));
		}

		void Update()
		{
			ReInput.data.Update();
		}

		void OnDestroy()
		{
			ReInput.data = null;
		}
	}
}
