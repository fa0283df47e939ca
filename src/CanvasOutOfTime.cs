/*
 * Runs the out-of-time popup. Open pauses the menu navigation and mutes the music, then either
 * leaves the scene or offers a rewarded video with a countdown. The sceneTransition flag links the
 * paths: OnDisable reads it to decide whether to leave the scene through SceneTransition or go
 * back to play with navigation and music restored. OnEnable pauses the GameController, and
 * OnDisable resumes it and passes the same flag. WatchVideo plays the ad and adds bonusTime only
 * if the video was completed. Every other outcome leads to a scene transition.
 */
using Ricimi;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasOutOfTime : MonoBehaviour
{
    public GameObject contentVideo;
    public Image imageCountdown;
    public Text labelDescription;

    public float bonusTime = 30f;
    public float popupDuration = 7f;

    LTDescr tweener;

    /// <summary>
    /// Set to true whenever closing the popup should leave the scene instead of going on with the
    /// level.
    /// </summary>
    bool sceneTransition;

    public System.Collections.IEnumerator Open(bool timeAlreadyAdded)
    {
        Navigator navigator = UIHelper.FindComponent<Navigator>("Navigator");
        if (navigator != null)
        {
            navigator.enabled = false;
        }

        AudioSource backgroundMusic = UIHelper.FindComponent<AudioSource>("BackgroundMusic");
        if (backgroundMusic != null)
        {
            backgroundMusic.volume = 0f;
        }

        // The scene is left at once if time was already added or no video is ready.
        sceneTransition = timeAlreadyAdded || !VideoAdManager.IsAdAvailable();

        if (sceneTransition)
        {
            // WaitForSeconds runs on scaled time and would never finish while the game is paused
            // at timeScale 0, so a real-time wait is used in that case.
            if (Time.timeScale > 0f)
            {
                yield return new WaitForSeconds(2f);
            }
            else
            {
                yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(2f));
            }

            Popup popup = GetComponent<Popup>();
            if (popup != null)
            {
                popup.Close();
            }
        }
        else
        {
            contentVideo.SetActive(true);


            // Empties the countdown image from full to zero over popupDuration. Estimated time
            // lets the tween run while the game is paused. If the countdown ends with no video
            // watched, the popup closes and the scene is left.
            tweener = LeanTween.value(1f, 0f, popupDuration)
                .setUseEstimatedTime(true)
                .setEase(LeanTweenType.linear)
                .setOnUpdate((float fillAmount) =>
                {
                    imageCountdown.fillAmount = fillAmount;
                })
                .setOnComplete(() =>
                {
                    sceneTransition = true;

                    Popup popup = GetComponent<Popup>();
                    if (popup != null)
                    {
                        popup.Close();
                    }
                });
        }
    }

    void Start()
    {
        // Wraps the literal "30" in the localized text in a color tag. The number in the text is
        // fixed and does not follow bonusTime.
        labelDescription.text = LanguageManager.Instance.GetTextValue("OutOfTime.Description").Replace("30", "<color=#FD7A9FFF>30</color>");
    }

    void OnEnable()
    {
        GameController gameController = UIHelper.FindComponent<GameController>("GameController");
        if (gameController != null)
        {
            gameController.Pause();
        }
    }

    void OnDisable()
    {
        GameController gameController = UIHelper.FindComponent<GameController>("GameController");
        if (gameController != null)
        {
            gameController.Resume(sceneTransition);
        }

        // The flag set in Open, in the countdown or in the video callback decides whether closing
        // the popup leaves the scene or restores navigation and fades the music back in.
        if (sceneTransition)
        {
            SceneTransition transition = GetComponent<SceneTransition>();
            if (transition != null)
            {
                transition.PerformTransition();
            }
        }
        else
        {
            Navigator navigator = UIHelper.FindComponent<Navigator>("Navigator");
            if (navigator != null)
            {
                navigator.enabled = true;
            }

            BackgroundMusic backgroundMusic = UIHelper.FindComponent<BackgroundMusic>("BackgroundMusic");
            if (backgroundMusic != null)
            {
                backgroundMusic.FadeIn(1f);
            }
        }
    }

    public void WatchVideo()
    {
        // Pausing the countdown keeps it from closing the popup while the video plays.
        if (tweener != null)
        {
            tweener.pause();
        }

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
        // The volume is saved before muting so the callback can restore it.
        float volume = 0f;
        if (backgroundMusic != null)
        {
            volume = backgroundMusic.volume;
            backgroundMusic.volume = 0f;
        }

        var popup = GetComponent<Popup>();
        var gameController = UIHelper.FindComponent<GameController>("GameController");

        // When the video ends, the callback turns input and music back on. A completed video adds
        // bonusTime, and any other result marks the popup to leave the scene.
        VideoAdManager.Play("extra_time", (bool completed) =>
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
                if (gameController != null)
                {
                    gameController.AddTime(bonusTime);
                }
            }
            else
            {
                sceneTransition = true;
            }

            // The popup closes for good, so its paused countdown is dropped.
            if (tweener != null)
            {
                LeanTween.cancel(tweener.id);
            }

            if (popup != null)
            {
                popup.Close();
            }
        });
    }
}
