/*
 * Shows the settings toggles. The push-notification row is hidden, and the image-effects choice is
 * stored in PlayerPrefs as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasSettings : MonoBehaviour
{
    public Toggle toggleImageEffects;
    public Toggle togglePushNotifications;

    public Text textPushNotifications;

    void Start()
    {
        togglePushNotifications.gameObject.SetActive(false);
        textPushNotifications.gameObject.SetActive(false);

        // A missing key reads as 0, so image effects start turned off.
        toggleImageEffects.isOn = PlayerPrefs.GetInt(PlayerPrefKeys.ImageEffectsOn) == 1;
    }

    public void OnTogglePush()
    {
    }

    public void OnToggleImageEffects()
    {
        PlayerPrefs.SetInt(PlayerPrefKeys.ImageEffectsOn, toggleImageEffects.isOn == true ? 1 : 0);
        PlayerPrefs.Save();
    }
}
