/*
 * After waiting delay seconds, opens the attached popup and plays its sound once per scene start,
 * but only if the saved rated flag is 0, fewer than limitOpens opens have been counted, and the
 * saved action count is a positive multiple of limitActions.
 */
using UnityEngine;
using System.Collections;
using Ricimi;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(PopupOpener))]
public class RatingOpener : MonoBehaviour
{
    public float delay = 1.0f;
    public int limitOpens = 3;
    public int limitActions = 5;

    private PopupOpener popupOpener;
    private AudioSource audioSource;

    void Awake()
    {
        popupOpener = GetComponent<PopupOpener>();
        audioSource = GetComponent<AudioSource>();
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);

        int ratingOpens = PlayerPrefs.GetInt(PlayerPrefKeys.RatingOpens);
        int ratingActions = PlayerPrefs.GetInt(PlayerPrefKeys.RatingActions);
        // With limitActions 5, counts 5 or 10 qualify, while 0 or 7 do not.
        if (PlayerPrefs.GetInt(PlayerPrefKeys.Rated) == 0 &&
            ratingOpens < limitOpens &&
            ratingActions > 0 && ratingActions % limitActions == 0)
        {
            // Each showing is counted and saved, so after limitOpens showings the popup never
            // opens again.
            PlayerPrefs.SetInt(PlayerPrefKeys.RatingOpens, ratingOpens + 1);
            PlayerPrefs.Save();

            popupOpener.OpenPopup();
            audioSource.Play();
        }
    }
}
