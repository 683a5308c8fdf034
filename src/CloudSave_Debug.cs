using UnityEngine;

/// <summary>
/// Test and logging switches; keep each one that is marked for production at false in a release
/// build.
/// </summary>
public static class CloudSave_Debug 
{
	public static bool debugLog = false; // should be "false" for production
	public static bool testDeleteCloudPlayerPrefs = false; // should be "false" for production
	public static bool testEditorDontAutoLoginToMainMenu = true;
	public static int testMinDelayBetweenSaves = 1; //time in seconds between cloud saves
}
