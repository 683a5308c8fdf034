/*
 * Wraps one Rewired player in a lazily created singleton, and the rest of the game reads fly axes,
 * head roll, speed and button actions from it through static methods. Most static queries call
 * CheckCreateFromPrefab, which instantiates the prefab from Resources when no instance exists, and
 * Awake registers that instance. StartYielded waits two frames before it fetches the Rewired
 * player and a scene ControlMapper, so until then queries return zero, false or empty.
 * Translations come through the Trl_Has and Trl_Get hooks, which rewrite the ControlMapper texts
 * and action names by reflection. The class also switches fly input between mouse and joystick and
 * opens the controls screen with a callback that fires once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using Rewired;
using Rewired.UI.ControlMapper;


public class ControllerInput : MonoBehaviour
{
  /// <summary>
  /// Each member is passed through ToString() as a Rewired action name, so it must match an action
  /// in the Rewired setup exactly, including case; UpdateLocalization also builds translation keys
  /// from these names.
  /// </summary>
  public enum eAction
  {
    FlyHorizontal,
    FlyVertical,
    HeadRoll,
    Speed,
    fire1,
    fire2,
    rotatePilot,
    shift,
    autoFollow,
    switchEnergyMode,
    switchRocketsMode,
    menu,
    UI_OK,
  };

  /// <summary>
  /// TranslateControlKeyName and UpdateLocalization call these hooks directly, so both must be
  /// assigned before either of them runs.
  /// </summary>
  public static Func<string, bool> Trl_Has;
  public static Func<string, string> Trl_Get;


  /// <summary>
  /// While disabled, every query below returns a neutral value: zero, false, a zero vector or an
  /// empty string.
  /// </summary>
  static public void SetEnabled(bool enabled)
  {
    CheckCreateFromPrefab();
    if(instance == null)
      return;
    instance.isEnabled = enabled;
  }


  static public void ForceCreate()
  {
    CheckCreateFromPrefab();
  }


  /// <summary>
  /// Does nothing before an instance exists, and UpdateLocalization also returns early while no
  /// ControlMapper has been found.
  /// </summary>
  static public void OnChangedLanguage()
  {
    if(instance != null)
      instance.UpdateLocalization();
  }


  /// <summary>
  /// Returns false on mobile or console builds outside the editor, because StartYielded sets
  /// hasMouse to false there.
  /// </summary>
  static public bool HaveAttachedMouse()
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return false;

    if(instance.rplayer.controllers.hasMouse == false)
      return false;

    return true;
  }


  static public bool HaveAttachedMouseWithMappedFlySteering()
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return false;

    if(instance.rplayer.controllers.hasMouse == false)
      return false;

    if(instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Mouse, eAction.FlyHorizontal.ToString(), true) != null ||
       instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Mouse, eAction.FlyVertical.ToString(), true) != null)
    {
      return true;
    }

    return false;
  }


  /// <summary>
  /// Unlike the mouse checks, this never creates the instance. The joystick helpers below depend on
  /// it returning true before they dereference instance and rplayer.
  /// </summary>
  static public bool HaveAttachedJoystick()
  {
    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return false;

    if(instance.rplayer.controllers.joystickCount == 0)
      return false;

    return true;
  }


  static public bool HaveAttachedJoystickWithMappedFlySteering()
  {
    if(HaveAttachedJoystick() == false)
      return false;

    if(instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Joystick, eAction.FlyHorizontal.ToString(), true) != null ||
       instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Joystick, eAction.FlyVertical.ToString(), true) != null)
    {
      return true;
    }

    return false;
  }


  static public bool HaveAttachedJoystickWithMappedSpeed()
  {
    if(HaveAttachedJoystick() == false)
      return false;

    if(instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Joystick, eAction.Speed.ToString(), true) != null)
    {
      return true;
    }
    
    return false;
  }


  static public bool HaveAttachedJoystickWithMappedHeadRoll()
  {
    if(HaveAttachedJoystick() == false)
      return false;

    if(instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Joystick, eAction.HeadRoll.ToString(), true) != null)
    {
      return true;
    }
    
    return false;
  }


  static public bool HaveAttachedJoystickSupportingVibration()
  {
    if(HaveAttachedJoystick() == false)
      return false;

    // Only the first joystick is checked, even when several are attached.
    if(instance.rplayer.controllers.Joysticks[0].supportsVibration == false)
      return false;

    return true;
  }


  /// <summary>
  /// Among all maps bound to the action, joystick ranks above mouse and mouse above keyboard; other
  /// types rank as keyboard. With keyboard and joystick maps, the keyboard map wins first (0 &gt;
  /// -1), then the joystick map replaces it (2 &gt; 0). Strict comparison keeps the first map found
  /// among equals.
  /// </summary>
  static public string GetActionControlText(eAction action)
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.controlMapper == null)
      return string.Empty;

    ActionElementMap bindMap = null;
    int bindMapPriority = -1;
    
    IList<ActionElementMap> elementMaps = instance.rplayer.controllers.maps.ElementMapsWithAction(action.ToString(), true);
    foreach(ActionElementMap map in elementMaps)
    {
      int priority = 0;
      switch(map.controllerMap.controllerType)
      {
      case ControllerType.Keyboard: priority = 0; break;
      case ControllerType.Mouse: priority = 1; break;
      case ControllerType.Joystick: priority = 2; break;
      default: priority = 0; break;
      }
      
      if(priority > bindMapPriority)
      {
        bindMapPriority = priority;
        bindMap = map;
      }
    }
    
    if(bindMap == null)
      return string.Empty;

    if(bindMap.elementIdentifierName.Length == 0)
      return string.Empty;

    return TranslateControlKeyName(bindMap.elementIdentifierName);
  }


  /// <summary>
  /// Null or empty input is returned unchanged. Otherwise each '+'-separated part is looked up as
  /// "tKeyName_" plus the part with all spaces removed, so "Left Shift" uses the key
  /// "tKeyName_LeftShift".
  /// </summary>
  static public string TranslateControlKeyName(string keyname)
  {
    if(keyname == null || keyname.Length == 0)
      return keyname;

    string[] keys = keyname.Split('+');
    int count = keys.Length;
    // A trailing empty part means the key itself is '+'. For "Shift++", the split gives "Shift",
    // "" and "". The second part becomes "+" and count drops to 2, so the result rejoins as
    // "Shift++".
    if(count > 1 && keys[count - 1] == string.Empty)
    {
      keys[count - 2] += "+";
      count--;
    }

    string ret = string.Empty;
    for(int i = 0; i < count; i++)
    {
      if(ret.Length > 0)
        ret += "+";

      string trlKey = "tKeyName_" + keys[i].Replace(" ", string.Empty);

      if(keys[i].Length > 0 && Trl_Has(trlKey))
      {
        string translated = Trl_Get(trlKey);
        // Spaces dropped from the lookup key are put back around the translated text, so spacing
        // in the original name survives.
        if(keys[i][0] == ' ')
          translated = " " + translated;
        if(keys[i][keys[i].Length - 1] == ' ')
          translated = translated + " ";

        ret += translated;
      }
      else
      {
        // Parts with no translation, including empty ones, are copied unchanged.
        ret += keys[i];
      }
    }

    return ret;
  }


  /// <summary>
  /// Returns false without opening when the instance is disabled or no ControlMapper was found.
  /// Outside the editor on mobile or console, the keyboard and mouse pages are hidden.
  /// </summary>
  static public bool OpenControlsSetup(Action callbackAfterClosed)
  {
    CheckCreateFromPrefab();    
    
    if(instance == null || instance.isEnabled == false || instance.controlMapper == null)
      return false;

    if(Platform.mobile || Platform.console)
    {
      if(!Platform.editor)
      {
        instance.controlMapper.showKeyboard = false;
        instance.controlMapper.showMouse = false;
      }
    }

    instance.callbackAfterClosed = callbackAfterClosed;
    // Subscribed on each open; the handler removes itself when the screen closes.
    instance.controlMapper.onScreenClosed += instance.onControlMapperScreenClosed;

    instance.controlMapper.Open();

    return true;
  }


  /// <summary>
  /// Clears the callback after invoking it, so a later close without a new open does not call it
  /// again.
  /// </summary>
  protected void onControlMapperScreenClosed()
  {
    instance.controlMapper.onScreenClosed -= onControlMapperScreenClosed;

    if(callbackAfterClosed != null)
    {
      callbackAfterClosed();
      callbackAfterClosed = null;
    }
  }


  /// <summary>
  /// Reads both fly axes from Rewired. In mouse mode, an axis that reads zero and has a mouse
  /// mapping takes the cursor position instead. Any nonzero joystick input on either axis switches
  /// mouse mode off.
  /// </summary>
  static public Vector2 GetFlyVector()
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return new Vector2(0, 0);

    float flyX = instance.rplayer.GetAxis(eAction.FlyHorizontal.ToString());
    float flyY = instance.rplayer.GetAxis(eAction.FlyVertical.ToString());
   
    if(instance.useMouseInput)
    {
      if((flyX != 0 && instance.rplayer.IsCurrentInputSource(eAction.FlyHorizontal.ToString(), ControllerType.Joystick)) ||
         (flyY != 0 && instance.rplayer.IsCurrentInputSource(eAction.FlyVertical.ToString(), ControllerType.Joystick)))
      {
        instance.useMouseInput = false;
        instance.nextCheckRevertMouseInput = Time.unscaledTime + 1f;
      }
    }
   
    // Once set, this time stays ahead, because each pass pushes it one more second forward. From
    // then on every call re-checks and returns to mouse mode as soon as no joystick with a fly
    // mapping is attached.
    if(instance.nextCheckRevertMouseInput > Time.unscaledTime)
    {
      instance.nextCheckRevertMouseInput = Time.unscaledTime + 1f;
      if(!HaveAttachedJoystickWithMappedFlySteering())
        instance.useMouseInput = true;
    }

    if(instance.useMouseInput)
    {
      bool mapX = instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Mouse, eAction.FlyHorizontal.ToString(), true) != null;
      bool mapY = instance.rplayer.controllers.maps.GetFirstElementMapWithAction(ControllerType.Mouse, eAction.FlyVertical.ToString(), true) != null;
      float aspect = Screen.width * 1.0f / Screen.height;
      // Centres the cursor on the screen in units of half the screen height. At 1920x1080 (aspect
      // about 1.778), a cursor at (1440, 810) gives (2.667 - 1.778, 1.5 - 1) = (0.889, 0.5). The
      // clamp limits horizontal values beyond the central square to ±1.
      Vector3 mpos = Input.mousePosition * 2 / Screen.height + new Vector3(-aspect, -1, 0);

      // Only an axis Rewired reports as exactly zero is replaced, so a nonzero Rewired value takes
      // precedence over the cursor.
      if(mapX && flyX == 0)
        flyX = Mathf.Clamp(mpos.x, -1, 1);

      if(mapY && flyY == 0)
        flyY = Mathf.Clamp(mpos.y, -1, 1);
    }

    return new Vector2(flyX, flyY);
  }
  
  
  static public float GetHeadRoll()
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return 0;

    return instance.rplayer.GetAxis(eAction.HeadRoll.ToString());
  }
  
  
  static public float GetSpeed()
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return 0;

    return instance.rplayer.GetAxis(eAction.Speed.ToString());
  }
  
  
  /// <summary>
  /// GetButton stays true on every frame the button is held, while GetButtonDown below is true only
  /// on the frame it is pressed.
  /// </summary>
  protected static bool GetActionButtonHold(eAction action)
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return false;
    
    return instance.rplayer.GetButton(action.ToString());
  }


  protected static bool GetActionButtonDown(eAction action)
  {
    CheckCreateFromPrefab();

    if(instance == null || instance.isEnabled == false || instance.rplayer == null)
      return false;
    
    return instance.rplayer.GetButtonDown(action.ToString());
  }


  /// <summary>
  /// fire1, fire2, shift and autoFollow use the held state; the other buttons fire only on the
  /// press frame.
  /// </summary>
  public static bool GetFire1()
  {
    return GetActionButtonHold(eAction.fire1);
  }


  public static bool GetFire2()
  {
    return GetActionButtonHold(eAction.fire2);
  }


  public static bool GetRotatePilot()
  {
    return GetActionButtonDown(eAction.rotatePilot);
  }


  public static bool GetShift()
  {
    return GetActionButtonHold(eAction.shift);
  }


  public static bool GetAutoFollow()
  {
    return GetActionButtonHold(eAction.autoFollow);
  }


  public static bool GetSwitchEnergyMode()
  {
    return GetActionButtonDown(eAction.switchEnergyMode);
  }


  public static bool GetSwitchRocketsMode()
  {
    return GetActionButtonDown(eAction.switchRocketsMode);
  }

  
  public static bool GetMenu()
  {
    return GetActionButtonDown(eAction.menu);
  }
  
  
  public static bool GetUI_OK()
  {
    return GetActionButtonDown(eAction.UI_OK);
  }
  
  
  /// <summary>
  /// True only after StartYielded has fetched a player; unlike most queries, it never creates the
  /// instance.
  /// </summary>
  public static bool IsCreated()
  {
    if(instance != null && instance.rplayer != null)
      return true;
    return false;
  }
  
  
  private static float hitVibrationLevel = 0.8f;
  private static float hitVibrationTime = 0.2f;
  
  
  /// <summary>
  /// Returning false makes StartVibration stop before any of its other checks.
  /// </summary>
  protected static bool IsSettingsUseVibration()
  {
    return false;
  }
  
  
  protected static void StartVibration(int motorIndex, float level, float time)
  {
    if(IsSettingsUseVibration() == false)
      return;
    
    if(level <= 0)
      return;

    if(HaveAttachedJoystickSupportingVibration() == false)
      return;

    // Clamps the motor index to the first joystick's last motor. The rocket motor 1 on a
    // single-motor pad becomes min(1, 0) = 0.
    motorIndex = Mathf.Min(motorIndex, instance.rplayer.controllers.Joysticks[0].vibrationMotorCount - 1);
    instance.rplayer.SetVibration(motorIndex, level, time);
  }
  
  
  static private int hitVibrationMotorIndex = 0;
  static public void OnHit()
  {
    StartVibration(hitVibrationMotorIndex, hitVibrationLevel, hitVibrationTime);
  }
  
  
  private static float rocketVibrationLevel = 1.0f;
  private static int rocketVibrationMotorIndex = 1;
  private static float rocketVibrationTime = 0.2f;
  
  
  static public void OnLaunchRocket()
  {
    StartVibration(rocketVibrationMotorIndex, rocketVibrationLevel, rocketVibrationTime);
  }
  
  
  static private int playerId = 0;


  /// <summary>
  /// The first instance registered keeps the reference, and later copies leave it unchanged.
  /// </summary>
  void Awake()
  {
    if(instance == null)
      instance = this;
  }
  

  /// <summary>
  /// Only the registered instance clears the reference, so destroying an extra copy does not unset
  /// it.
  /// </summary>
  void OnDestroy()
  {
    if(instance == this)
      instance = null;
  }
  
  
  /// <summary>
  /// Awake runs inside Instantiate, so the instance is set as soon as this returns, provided the
  /// prefab carries this component.
  /// </summary>
  static void CheckCreateFromPrefab()
  {
    if(instance == null)
    {
      GameObject.Instantiate(Resources.Load("INPUT/ControllerInput"));
    }
  }
  
  
  void Start()
  {
    StartCoroutine(StartYielded());
  }
  
  
  /// <summary>
  /// During the two frames skipped here, rplayer and controlMapper are still null, so queries
  /// return neutral values.
  /// </summary>
  System.Collections.IEnumerator StartYielded()
  {
    yield return null;

    yield return null;

    rplayer = ReInput.players.GetPlayer(playerId);
    
    // Takes the first ControlMapper returned, and FindObjectsOfType guarantees no order when there
    // are several.
    ControlMapper[] mappers = FindObjectsOfType<ControlMapper>();
    if(mappers != null && mappers.Length > 0)
      controlMapper = mappers[0];

    UpdateLocalization();

    // On mobile or console builds outside the editor, mouse mode is off, and keyboard and mouse
    // are removed from the player so the mouse checks report false.
    if((Platform.mobile || Platform.console) && !Platform.editor)
    {
      useMouseInput = false;
      if(rplayer != null)
      {
        rplayer.controllers.hasKeyboard = false;
        rplayer.controllers.hasMouse = false;
      }
    }
    else
    {
      useMouseInput = true;
    }
  }


  /// <summary>
  /// The first call stores the ControlMapper's original LanguageData. Each later call clones that
  /// original rather than the last translated copy, then overwrites every private string field X
  /// that has a "tRI" + X translation.
  /// </summary>
  void UpdateLocalization()
  {
    if(controlMapper == null)
      return;

    if(langDataOrg == null)
      langDataOrg = controlMapper.language;

    LanguageData langData = Instantiate(langDataOrg);
    Type type = typeof(LanguageData);
    FieldInfo[] fieldInfo = type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
    foreach(FieldInfo fi in fieldInfo)
    {
      if(fi.FieldType == typeof(string))
      {
        string trlKey = "tRI" + fi.Name;

        if(Trl_Has(trlKey))
        {
          fi.SetValue(langData, Trl_Get(trlKey));
        }
      }
    }

    controlMapper.language = langData;
    
    
    //_descriptiveName, _positiveDescriptiveName, _negativeDescriptiveName
    Type typeIA = typeof(Rewired.InputAction);
    FieldInfo fiDescriptiveName = typeIA.GetField("_descriptiveName", BindingFlags.Instance | BindingFlags.NonPublic);
    FieldInfo fiPosDescriptiveName = typeIA.GetField("_positiveDescriptiveName", BindingFlags.Instance | BindingFlags.NonPublic);
    FieldInfo fiNegDescriptiveName = typeIA.GetField("_negativeDescriptiveName", BindingFlags.Instance | BindingFlags.NonPublic);
    // The whole block is skipped if any of the three fields is missing. Keys are "tAI_<action>",
    // plus "_Pos" or "_Neg" only when the action already has a nonempty positive or negative name.
    if(fiDescriptiveName != null && fiPosDescriptiveName != null && fiNegDescriptiveName != null)
    {
      foreach(eAction action in Enum.GetValues(typeof(eAction)))
      {
        InputAction ia = ReInput.mapping.GetAction(action.ToString());
        if(ia != null)
        {
          string trlKey;
          trlKey = "tAI_" + action.ToString();
          if(Trl_Has(trlKey))
          {
            fiDescriptiveName.SetValue(ia, Trl_Get(trlKey));
          }

          if(ia.positiveDescriptiveName.Length > 0)
          {
            trlKey = "tAI_" + action.ToString() + "_Pos";
            if(Trl_Has(trlKey))
            {
              fiPosDescriptiveName.SetValue(ia, Trl_Get(trlKey));
            }
          }

          if(ia.negativeDescriptiveName.Length > 0)
          {
            trlKey = "tAI_" + action.ToString() + "_Neg";
            if(Trl_Has(trlKey))
            {
              fiNegDescriptiveName.SetValue(ia, Trl_Get(trlKey));
            }
          }
        }
      }
    }
  }

  
  static ControllerInput instance = null;
  Rewired.Player rplayer = null;
  ControlMapper controlMapper = null;
  LanguageData langDataOrg = null;
  /// <summary>
  /// Starts true, so queries work without any call to SetEnabled.
  /// </summary>
  bool isEnabled = true;
  bool useMouseInput = false;
  /// <summary>
  /// Starts at zero, so the mouse fallback check does not run until joystick input first turns
  /// mouse mode off.
  /// </summary>
  float nextCheckRevertMouseInput = 0;

  /// <summary>
  /// Set by OpenControlsSetup and cleared once it has been invoked.
  /// </summary>
  Action callbackAfterClosed = null;
};
