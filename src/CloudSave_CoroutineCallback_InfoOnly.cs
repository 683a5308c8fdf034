/*
 * Wraps another coroutine callback and passes it only info messages, ignoring coroutine start and
 * end events.
 */
using UnityEngine;

public class CloudSave_CoroutineCallback_InfoOnly : CloudSave_CoroutineCallback 
{
	protected CloudSave_CoroutineCallback baseCallback = null;

	public CloudSave_CoroutineCallback_InfoOnly (CloudSave_CoroutineCallback _baseCallback)
	{
		baseCallback = _baseCallback;
	}

	/// <summary>
	/// Start and end events stop here and never reach the wrapped callback.
	/// </summary>
	public void OnStartCoroutine(CloudSave_ServerCoroutine coroutine) {}
	public void OnEndCoroutine(CloudSave_ServerCoroutine coroutine) {}
	
	public void InfoMessage(string strMsg)
	{
		// With no wrapped callback, messages are dropped.
		if (baseCallback != null) {
			baseCallback.InfoMessage(strMsg);
		}
	}
	public void InfoMessage(string strMsg1, string strMsg2)
	{
		if (baseCallback != null) {
			baseCallback.InfoMessage(strMsg1, strMsg2);
		}
	}
}
