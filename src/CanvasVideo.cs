/*
 * Offers coins for watching a rewarded video. While the video plays, input, menu navigation and
 * music are switched off. All of them are restored whatever the result, coinReward is added and
 * saved only for a completed video, and the popup is closed.
 */
using Ricimi;
using UnityEngine;
using UnityEngine.EventSystems;

public class CanvasVideo : MonoBehaviour
{
    public int coinReward = 25;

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
        // The volume is saved before muting so the callback can restore it.
        float volume = 0f;
        if (backgroundMusic != null)
        {
            volume = backgroundMusic.volume;
            backgroundMusic.volume = 0f;
        }

        var popup = GetComponent<Popup>();

        VideoAdManager.Play("bonus_coins", (bool completed) =>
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
                GameManager.gameData.coins += coinReward;
                GameManager.gameData.Save();
            }

            // The popup closes whether or not the video was completed.
            if (popup != null)
            {
                popup.Close();
            }
        });
    }
}
