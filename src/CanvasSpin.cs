/*
 * Runs the daily spin wheel. The time of the next free spin is kept in PlayerPrefs as a DateTime
 * tick count. Each frame Update shows either the free-spin content or a countdown with a
 * watch-video option. A free spin moves the next free time one day ahead. A completed rewarded
 * video spins without changing that time. The wheel's finish event, which is subscribed only while
 * the canvas is enabled, adds the reward to the saved coins.
 */
using Ricimi;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasSpin : MonoBehaviour
{
    public GameObject contentFreeSpin;
    public GameObject contentVideoSpin;
    public GameObject contentWatchButton;
    public SpinWheel spinWheel;
    public Text textTimer;

    DateTime nextFreeSpinTime;

    readonly string timeFormat = "D2";

    void Start()
    {
        string ticks = PlayerPrefs.GetString(PlayerPrefKeys.NextFreeSpin, string.Empty);
        if (string.IsNullOrEmpty(ticks))
        {
            // With no saved time, the free spin is available right away.
            ticks = DateTime.Now.Ticks.ToString();
        }

        nextFreeSpinTime = new DateTime(long.Parse(ticks));
    }

    void OnEnable()
    {
        spinWheel.OnSpinFinished += SpinWheel_OnSpinFinished;
    }

    void OnDisable()
    {
        spinWheel.OnSpinFinished -= SpinWheel_OnSpinFinished;
    }

    void Update()
    {
        DateTime now = DateTime.Now;
        if (now >= nextFreeSpinTime)
        {
            if (!contentFreeSpin.activeSelf)
            {
                contentFreeSpin.SetActive(true);
                contentVideoSpin.SetActive(false);
            }
        }
        else
        {
            // Only hours, minutes and seconds are shown, which is enough because the wait is set
            // to at most one day.
            TimeSpan span = nextFreeSpinTime.Subtract(now);
            textTimer.text = string.Format("Next free spin available in: <color=#FD7A9FFF>{0}:{1}:{2}</color>",
                span.Hours.ToString(timeFormat), span.Minutes.ToString(timeFormat), span.Seconds.ToString(timeFormat));

            if (!contentVideoSpin.activeSelf)
            {
                contentVideoSpin.SetActive(true);
                contentFreeSpin.SetActive(false);
            }

            // The watch button is shown only while a video ad is ready, and this is checked again
            // every frame.
            contentWatchButton.SetActive(VideoAdManager.IsAdAvailable());
        }
    }

    void SpinWheel_OnSpinFinished(int reward)
    {
        GameManager.gameData.coins += reward;
        GameManager.gameData.Save();
    }

    public void Spin()
    {
        /* Set next free spin time to 24h */
        nextFreeSpinTime = DateTime.Now.AddDays(1);
        PlayerPrefs.SetString(PlayerPrefKeys.NextFreeSpin, nextFreeSpinTime.Ticks.ToString());
        PlayerPrefs.Save();

        spinWheel.Spin();
    }

    public void Watch()
    {
        EventSystem eventSystem = UIHelper.FindComponent<EventSystem>("EventSystem");
        if (eventSystem != null)
        {
            eventSystem.enabled = false;
        }

        Navigator navigator = UIHelper.FindComponent<Navigator>("Navigator");
        if (navigator != null)
        {
            navigator.enabled = false;
        }

        AudioSource backgroundMusic = UIHelper.FindComponent<AudioSource>("BackgroundMusic");
        float volume = 0f;
        if (backgroundMusic != null)
        {
            volume = backgroundMusic.volume;
            backgroundMusic.volume = 0f;
        }

        // When the video ends, the callback turns input and music back on. Only a completed video
        // spins the wheel.
        VideoAdManager.Play("spin", (bool completed) =>
        {
            if (eventSystem != null)
            {
                eventSystem.enabled = true;
            }

            if (navigator != null)
            {
                navigator.enabled = true;
            }

            if (backgroundMusic != null)
            {
                backgroundMusic.volume = volume;
            }
            
            if (completed)
            {
                spinWheel.Spin();
            }
        });
    }
}
