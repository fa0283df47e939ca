/*
 * Each start adds one to the RatingActions count while Rated is 0; a missing key reads as 0, so
 * the first start stores 1.
 */
using UnityEngine;

public class RatingAction : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt(PlayerPrefKeys.Rated) == 0)
        {
            int ratingActions = PlayerPrefs.GetInt(PlayerPrefKeys.RatingActions);
            PlayerPrefs.SetInt(PlayerPrefKeys.RatingActions, ratingActions + 1);
            PlayerPrefs.Save();
        }
    }
}
