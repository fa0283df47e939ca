/*
 * Rate stores Rated as 1, which stops RatingAction from counting.
 */
using UnityEngine;

public class RatingButton : MonoBehaviour
{
    public void Rate()
    {
        PlayerPrefs.SetInt(PlayerPrefKeys.Rated, 1);
        PlayerPrefs.Save();
    }
}
