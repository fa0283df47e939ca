/*
 * Select copies this object's buddy and skin strings into the static keys that CanvasBuddies uses
 * for PlayerPrefs.
 */
using UnityEngine;

public class BuddySelector : MonoBehaviour
{
    public string buddy;
    public string skin;

    public static string keyBuddy = PlayerPrefKeys.BuddyId;
    public static string keySkin = PlayerPrefKeys.SkinId;

    public void Select()
    {
        keyBuddy = buddy;
        keySkin = skin;
    }
}
