/*
 * Checks that the Android version is read from AndroidJavaClass only on the first call, and that
 * the info-only cloud save callback passes messages on but not coroutine start and end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlatformAndCloudSaveTests
{
	[Fact]
	public void AndroidVersionIsReadOnceAndCached()
	{
		// The later change to 33 is not seen, because the first value read is kept.
		AndroidJavaClass.statics["android.os.Build$VERSION.SDK_INT"] = 30;
		Assert.Equal(30, Platform.GetAndroidVersion());
		AndroidJavaClass.statics["android.os.Build$VERSION.SDK_INT"] = 33;
		Assert.Equal(30, Platform.GetAndroidVersion());
	}

	/// <summary>
	/// Records each call in order, joining two-part messages with a bar.
	/// </summary>
	class Recorder : CloudSave_CoroutineCallback
	{
		public List<string> calls = new List<string>();
		public void OnStartCoroutine(CloudSave_ServerCoroutine coroutine) { calls.Add("start"); }
		public void OnEndCoroutine(CloudSave_ServerCoroutine coroutine) { calls.Add("end"); }
		public void InfoMessage(string strMsg) { calls.Add(strMsg); }
		public void InfoMessage(string strMsg1, string strMsg2) { calls.Add(strMsg1 + "|" + strMsg2); }
	}

	[Fact]
	public void InfoOnlyForwardsMessagesAndDropsStartAndEnd()
	{
		Recorder recorder = new Recorder();
		CloudSave_CoroutineCallback callback = new CloudSave_CoroutineCallback_InfoOnly(recorder);
		callback.OnStartCoroutine(new CloudSave_ServerCoroutine());
		callback.InfoMessage("Saving");
		callback.InfoMessage("Saved", "3 slots");
		callback.OnEndCoroutine(new CloudSave_ServerCoroutine());
		Assert.Equal(new[] { "Saving", "Saved|3 slots" }, recorder.calls);

		// With no target, both info messages must still return without throwing.
		CloudSave_CoroutineCallback empty = new CloudSave_CoroutineCallback_InfoOnly(null);
		empty.InfoMessage("lost");
		empty.InfoMessage("lost", "too");
	}
}
