// Stand-in for the video-ad SDK: no ads are shown; every ad played ends at once as a completed view.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Vungle
{
    private static bool initialized;

    /// <summary>Raised when an ad ends.</summary>
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    static Vungle()
    {
        Engine.reset += () =>
        {
            initialized = false;
            onAdFinishedEvent = null;
            completeViews = true;
        };
    }

    /// <summary>Test hook: whether the ads played end as completed views (true after a reset).</summary>
    public static bool completeViews = true;

    /// <summary>Starts the SDK with the app id of each platform.</summary>
    public static void init(params string[] appIds)
    {
        initialized = true;
    }

    public static void setLogEnable(bool enabled)
    {
    }

    /// <summary>True once init has run.</summary>
    public static bool isAdvertAvailable()
    {
        return initialized;
    }

    public static void setSoundEnabled(bool enabled)
    {
    }

    /// <summary>Plays an ad; it ends at once and onAdFinishedEvent reports whether it was completed (completeViews).</summary>
    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = completeViews });
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}

/// <summary>How an ad ended.</summary>
public class AdFinishedEventArgs : EventArgs
{
    /// <summary>True when the ad was watched to the end.</summary>
    public bool IsCompletedView { get; set; }
}
