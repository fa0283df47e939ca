/*
 * Runs the main menu's ad timing: it hides the banner, caches ads after one second, and shows an
 * interstitial three seconds later only while GameManager.firstLaunch is false.
 */
using System.Collections;
using UnityEngine;

public class CanvasMenu : MonoBehaviour
{
    public GameObject buttonStore;
    public GameObject buttonMoreGames;

    void Awake()
    {
        GameManager.Initialize();
    }

    IEnumerator Start()
    {
        BannerAdManager.HideBannerAd();

        yield return new WaitForSeconds(1f);

        VideoAdManager.Cache();
        BannerAdManager.CacheInterstitialAd(true);

        if (GameManager.firstLaunch == false)
        {
            yield return new WaitForSeconds(3f);

            BannerAdManager.ShowInterstitialAd(true);
            // Setting the flag stops later visits to the menu from showing this interstitial
            // again.
            GameManager.firstLaunch = true;
        }
    }
}
