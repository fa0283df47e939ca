/*
 * Static wrapper around the Vungle SDK. Initialize starts the SDK, and Play stores a completion
 * callback and shows an ad. When the ad ends, the finish handler passes whether the view completed
 * to that callback, then unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VideoAdManager
{
    private static Action<bool> callbackOnComplete;
    private static float musicVolume;

    public static void Initialize()
    {
        try
        {
            // Failures are logged rather than thrown, so callers continue without ads.
            Vungle.init("VUNGLE_ANDROID_APP_ID", string.Empty, "VUNGLE_WINDOWS_APP_ID");
            Vungle.setLogEnable(false);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public static bool IsAdAvailable()
    {
        return Vungle.isAdvertAvailable();
    }

    public static void Cache()
    {
        
    }

    public static void Play(string placement, Action<bool> callback)
    {
        callbackOnComplete = callback;

        Dictionary<string, object> options = new Dictionary<string, object>();
        options["incentivized"] = false;
        options["orientation"] = true;
        options["immersive"] = true;
        options["placement"] = placement;

        // An ad that never finished left its handler subscribed; it is added only once.
        Vungle.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
        Vungle.onAdFinishedEvent += Vungle_onAdFinishedEvent;
        // Ad sound follows the music setting; a missing MusicOn key reads as 0 and mutes the ad.
        Vungle.setSoundEnabled(PlayerPrefs.GetInt(PlayerPrefKeys.MusicOn) > 0);
        Vungle.playAdWithOptions(options);
    }

    public static void Pause()
    {
        Vungle.onPause();
    }

    public static void Resume()
    {
        Vungle.onResume();
    }

    /// <summary>
    /// The callback is kept after firing, so a later call without a new Play reuses it.
    /// </summary>
    public static void OnAdComplete(bool isComplete)
    {
        if (callbackOnComplete != null)
        {
            callbackOnComplete(isComplete);
        }
    }

    private static void Vungle_onAdFinishedEvent(AdFinishedEventArgs args)
    {
        OnAdComplete(args.IsCompletedView);
        // Unsubscribing after each finish gives one completion report per Play.
        Vungle.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
    }
}
