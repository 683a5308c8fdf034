using UnityEngine;

/// <summary>
/// The mouse counterpart of MUI_Input_Multi, on the camera: the MUI object under the mouse gets
/// Down when the button goes down and Up when it goes up, and Click when it is released over the
/// same collider.
/// </summary>
public class MUI_Input : MonoBehaviour
{
	public static Vector3 hitPointMUI = Vector3.zero;

	private Camera pCamera;
	private LayerMask MUIlayerMask = 0;
	private GameObject MUIObject;

	void Awake()
	{
		MUIlayerMask = LayerMask.GetMask(new string[] { "MUI" });
		pCamera = GetComponent<Camera>();
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			CastRay(true, Input.mousePosition);
		}
		else if(Input.GetMouseButtonUp(0))
		{
			CastRay(false, Input.mousePosition);
		}
	}

	void CastRay(bool down, Vector3 pos)
	{
		if(!down && MUIObject)
		{
			MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
		}
		RaycastHit hit;
		if(Physics.Raycast(pCamera.ScreenPointToRay(pos), out hit, 100f, MUIlayerMask))
		{
			hitPointMUI = hit.point;
			if(down)
			{
				MUIObject = hit.collider.gameObject;
				MUIObject.SendMessage("Down", SendMessageOptions.DontRequireReceiver);
			}
			else if(MUIObject == hit.collider.gameObject)
			{
				MUIObject.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
			}
		}
		if(!down)
		{
			MUIObject = null;
		}
	}

	/// <summary>
	/// True on the frame the mouse button goes down.
	/// </summary>
	public static bool WasNowClickDown()
	{
		return Input.GetMouseButtonDown(0);
	}
}
