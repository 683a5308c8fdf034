using UnityEngine;

/// <summary>
/// What the game's scene holds, on an 800 x 600 screen where one world unit is 20 pixels: the
/// camera with the MUI inputs, the cloud save interface, a form of three fields, the hidden screen
/// keyboard and a touch control.
/// </summary>
public class ExampleScene
{
	public readonly Camera camera;
	public readonly MUI_InputText name, password, email;
	public readonly MUI_ScreenKeyboard keyboard;

	public ExampleScene()
	{
		Screen.width = 800;
		Screen.height = 600;
		if(LayerMask.NameToLayer("MUI") < 0)
			LayerMask.layerNames.AddRange(new[] { "", "", "MUI", "MUIMultitouch" });
		GameObject cam = new GameObject("Camera");
		cam.transform.position = new Vector3(0, 0, -10);
		camera = cam.AddComponent<Camera>();
		camera.orthographicSize = 15;
		cam.AddComponent<MUI_Input>();
		cam.AddComponent<MUI_Input_Multi>();
		new GameObject("CloudSave").AddComponent<CloudSave_GameInterface>();

		Transform form = new GameObject("Form").transform;
		name = Field(form, "Name", 10);
		name.touchScreenKbdPlaceholderText = "Your name";
		password = Field(form, "Password", 6);
		password.passwordInput = true;
		email = Field(form, "E-mail", 2);
		email.emailInput = email.onlySoftwareKeyboard = true;

		GameObject kbd = new GameObject("ScreenKeyboard");
		kbd.SetActive(false);
		kbd.transform.position = new Vector3(-10, -8, 0);
		kbd.layer = LayerMask.NameToLayer("MUI");
		BoxCollider keys = kbd.AddComponent<BoxCollider>();
		keys.center = new Vector3(10, 0, 0);
		keys.size = new Vector3(20, 8, 1);
		keyboard = kbd.AddComponent<MUI_ScreenKeyboard>();
		keyboard.inputText = Field(kbd.transform, "KeyboardField", -2);
		GameObject show = new GameObject("ShowKeyboard");
		show.transform.parent = email.transform;
		show.AddComponent<MUI_Show_ScreenKeyboard>().screenKeyboard = keyboard;

		GameObject pad = new GameObject("TouchPad");
		pad.transform.position = new Vector3(14, -10, 0);
		pad.layer = LayerMask.NameToLayer("MUIMultitouch");
		pad.AddComponent<BoxCollider>().size = new Vector3(8, 8, 1);
		pad.AddComponent<TouchControl>();
	}

	/// <summary>
	/// A field 10 units wide whose text starts at its left edge, at x -10.
	/// </summary>
	static MUI_InputText Field(Transform parent, string name, float y)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent;
		go.transform.position = new Vector3(-10, y, 0);
		go.layer = LayerMask.NameToLayer("MUI");
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(5, 0, 0);
		box.size = new Vector3(10, 2, 1);
		GameObject text = new GameObject(name + " text");
		text.transform.parent = go.transform;
		text.transform.position = go.transform.position;
		text.AddComponent<MeshRenderer>();
		text.AddComponent<MUI_setup_TextArea>().W = 10;
		MUI_InputText field = go.AddComponent<MUI_InputText>();
		field.textMesh = text.AddComponent<TextMesh>();
		go.SetActive(true);
		return field;
	}
}

/// <summary>
/// A touch control: writes each message that MUI_Input_Multi sends it.
/// </summary>
public class TouchControl : MonoBehaviour
{
	void Down() { Debug.Log(gameObject.name + ": Down"); }
	void MoveSlider() { Debug.Log(gameObject.name + ": MoveSlider at " + MUI_Input_Multi.MUIHitPoint.x + ", " + MUI_Input_Multi.MUIHitPoint.y); }
	void Up() { Debug.Log(gameObject.name + ": Up"); }
	void Click() { Debug.Log(gameObject.name + ": Click"); }
}
