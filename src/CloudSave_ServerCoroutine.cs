using UnityEngine;

/// <summary>
/// A request to the cloud save server, as its callbacks receive it.
/// </summary>
public class CloudSave_ServerCoroutine
{
}
