using System.Collections;
using UnityEngine;

public static class CoroutineUtilities
{
    /// <summary>
    /// Waits in real time, so it goes on while the game is paused at time scale 0.
    /// </summary>
    public static IEnumerator WaitForRealTime(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }
}
