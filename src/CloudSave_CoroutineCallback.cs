using UnityEngine;

/// <summary>
/// Receives a server request's start and end and its status text.
/// </summary>
public interface CloudSave_CoroutineCallback
{
	void OnStartCoroutine(CloudSave_ServerCoroutine coroutine);
	void OnEndCoroutine(CloudSave_ServerCoroutine coroutine);
	void InfoMessage(string strMsg);
	void InfoMessage(string strMsg1, string strMsg2);
}
