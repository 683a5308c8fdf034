/*
 * Turns touches into SendMessage calls on MUI objects. On each touch begin, move and end it
 * raycasts from this GameObject's camera against the "MUIMultitouch" layer. It sends Down,
 * MoveSlider, Up and Click to the object the finger went down on, tracked per finger id in the
 * static MUIObjects. It also maps finger ids to indices in Input.touches for TouchIndexFromFinger,
 * clearing lifted fingers in LateUpdate and re-indexing the rest in Update.
 */
using UnityEngine;

public class MUI_Input_Multi : MonoBehaviour 
{
	/// <summary>
	/// Indexed by finger id 0..9; touches with other ids are ignored by CastRay.
	/// </summary>
	public static GameObject[] MUIObjects = null;
	public static Vector3 MUIHitPoint = Vector3.zero;
	/// <summary>
	/// Incremented when a touch begins on an MUI collider and decremented when its finger lifts.
	/// </summary>
	public static int MUICount = 0;
	
	private Camera pCamera;
	private LayerMask MUIlayerMask = 0;
	private int totalFingers = 10;
	private bool rebuildMapping;
	
	private int[] fingerToTouchArray;
	
	public static MUI_Input_Multi instance;

	void Awake()
	{
		// In VR the component removes itself and instance stays unset.
		if (Platform.vrGame)
		{
			Destroy(this);
			return;
		}
		
		instance = this;
		MUIlayerMask = LayerMask.GetMask(new string[] { "MUIMultitouch"});  
		pCamera = GetComponent<Camera>();
		MUIObjects = new GameObject[totalFingers];
		fingerToTouchArray = new int[totalFingers];
		for(int i=0; i<totalFingers; i++) 
		{ 
			MUIObjects[i] = null;
			fingerToTouchArray[i] = -1;
		}
	}
	
	void Update()
	{
		// Touch indices shift once a touch ends, so each tracked finger's index is looked up again
		// by fingerId.
		if (rebuildMapping)
		{
			for (int i=0; i<totalFingers; ++i)
			{
				if (fingerToTouchArray[i]==-1)
				{
					continue;
				}

				for (int j=0; j<Input.touchCount; ++j)
				{
					if (Input.touches[j].fingerId==i)
					{
						fingerToTouchArray[i] = j;
					}
				}
			}
		}
		
		for (int i=0; i<Input.touchCount; ++i)
		{
			if (Input.touches[i].phase == TouchPhase.Began )
			{
				if (Input.touches[i].fingerId>=0 && Input.touches[i].fingerId<fingerToTouchArray.Length) 
				{
					fingerToTouchArray[Input.touches[i].fingerId] = i;
				}
				CastRay( true, false, false, Input.touches[i].position, Input.touches[i].fingerId );
			}
			else if (Input.touches[i].phase == TouchPhase.Moved )
			{
				CastRay( false, false, true,  Input.touches[i].position, Input.touches[i].fingerId );
			}
			else if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled  )
			{
				CastRay( false,  true, false, Input.touches[i].position, Input.touches[i].fingerId );
			}
		}
	}
	
	void LateUpdate()
	{
		// If a finger has been lifted, get rid of it
		for (int i=0; i<Input.touchCount; ++i) // Input must be the only singleton allowed in MUI scripts
		{
			if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase ==TouchPhase.Canceled  )
			{
				if (Input.touches[i].fingerId>=0 && Input.touches[i].fingerId<fingerToTouchArray.Length) 
				{
					fingerToTouchArray[Input.touches[i].fingerId] = -1;
				}
				rebuildMapping = true;
			}
		}
	}

	void CastRay(bool down, bool up, bool move, Vector2 pos, int fingerID )
	{
		if (fingerID<0 || fingerID>=MUIObjects.Length) return;
		
		// Up goes to the pressed object wherever the finger lifts; Click follows only if the ray
		// still hits that same object.
		if(up && MUIObjects[fingerID]) 
		{ 
			MUIObjects[fingerID].SendMessage("Up", SendMessageOptions.DontRequireReceiver); 
			MUICount--;	
		}
        Ray ray = pCamera.ScreenPointToRay(pos);
		RaycastHit hitM;
    	// The ray length is 100 units and only the MUIMultitouch layer is tested.
    	if(Physics.Raycast(ray, out hitM, 100f, MUIlayerMask))
        {
			MUIHitPoint = hitM.point;
      		if( down )	
			{ 
				MUIObjects[fingerID] = hitM.collider.gameObject;
				MUICount++;
				MUIObjects[fingerID].SendMessage("Down", SendMessageOptions.DontRequireReceiver); 
			}
			else if(move && MUIObjects[fingerID]) 
			{ 
				MUIObjects[fingerID].SendMessage("MoveSlider", SendMessageOptions.DontRequireReceiver); 
			}
			else if(up && MUIObjects[fingerID] == hitM.collider.gameObject) 
			{ 
				MUIObjects[fingerID].SendMessage("Click", SendMessageOptions.DontRequireReceiver);
			}	
		}
		if(up && MUIObjects[fingerID]) 
		{ 
			// The pressed object is released after the Up and Click messages so that later moves
			// of this finger send nothing.
			MUIObjects[fingerID] = null;
		}
	}


	public static int TouchIndexFromFinger( int fingerID )
	{
		// Returns -1 for out-of-range ids or fingers that are not tracked.
		if (fingerID<0 || fingerID>=instance.fingerToTouchArray.Length) return -1;
		return instance.fingerToTouchArray[fingerID];
	}
}
