using UnityEngine;

/// <summary>
/// On a text field's TextMesh object: the width W of the field, in the text's parent's units.
/// </summary>
public class MUI_setup_TextArea : MonoBehaviour
{
	public float W = 10;
}
