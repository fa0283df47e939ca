/*
 * Each public method passes its request to the shared GS_AdMobHelper instance, and three of them
 * then write a status line into statusTxt.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace ObraNor{
public class GS_AdMobHelperExample : MonoBehaviour {

	public UnityEngine.UI.Text statusTxt;

	public void CacheInterstitial()
	{
		GS_AdMobHelper.Instance.CacheInterstitial ();
		statusTxt.text = "Caching Interstitial";
	}
	public void ShowInterstitial()
	{
		GS_AdMobHelper.Instance.ShowInterstitial ();
		statusTxt.text = "Now to Show Interstitial";
	}
	public void ShowBanner()
	{
		GS_AdMobHelper.Instance.ShowBanner ();
		statusTxt.text = "Now Showing Banner";
	}
	public void HideBanner()
	{
		// Unlike the show and cache calls above, hiding the banner leaves statusTxt unchanged.
		GS_AdMobHelper.Instance.HideBanner ();
	}
	public void Support(){
		GS_AdMobHelper.Instance.Support ();
	}
}
}
