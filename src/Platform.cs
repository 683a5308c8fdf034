/*
 * Exposes build-wide platform and test-mode switches as static flags, with a few derived from
 * others when the class is first initialised, plus properties that combine them. The Android SDK
 * level is read once through Java interop and cached for later calls.
 */
using System;
using UnityEngine;

public class Platform: UnityEngine.Object
{
    /// <summary>
    /// Initialisers run in textual order, so amazon and google are computed once from the flags
    /// above them; setting amazonAppstore later does not update either.
    /// </summary>
    public static bool //amazon: store, underground general
        amazonAppstore = false,
        amazonUnderground = false,
        amazon = amazonAppstore || amazonUnderground,
        android = true,
        oculus = false,
        google = !amazon,
        winStore = false,
        winPhone = false,
        winStandalone = false,
        iOS = false,
        macOsStandalone = false,
        linuxStandalone = false,
        steam = false,
        facebook = false,
        webGL = false,
        editor = false,
        vrGame = false;

    //test mode
    public static bool
        noIAPshop = amazonUnderground,
        noAds = amazonUnderground,
        noRewardAds = amazonUnderground,
        testScreenshotsActive = false, //For the screenshots test phase
        testScreenshotsMobilesScale = testScreenshotsActive,
        testScreenshotsNoTripHours = testScreenshotsActive,
        testVersionWithoutSaves = false;

    public static bool mobile { get { return android || iOS || winPhone; } }
    public static bool console { get { return false; } }
    public static bool keyboardAvailable { get { return false; } }
    public static bool mouseAvailable { get { return Input.mousePresent; } } 
    
    /// <summary>
    /// -1 marks that the SDK level has not been read yet.
    /// </summary>
    protected static int androidVersionCached = -1;
    public static int GetAndroidVersion()
    {
        // Later calls return the cached value without another Java interop lookup.
        if(androidVersionCached != -1) return androidVersionCached;

        using (AndroidJavaClass versionClass = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            // Reads the static SDK_INT field of the Java class android.os.Build.VERSION, the
            // device's API level.
            androidVersionCached = versionClass.GetStatic<int>("SDK_INT");
            return androidVersionCached;
        }
    }
}
