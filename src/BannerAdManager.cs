/*
 * Static wrappers around GS_AdMobHelper that cache and show interstitials and show or hide the
 * banner. Every call does nothing unless IAPManager still reports the premium bundle as
 * purchasable. Interstitial calls are also gated by a shared counter that callers raise through
 * ReportInterstititalAction.
 */
using UnityEngine;

public class BannerAdManager  {

	private static int actionCount = 0;
	private static readonly int actionTrigger = 3;

	public static void ReportInterstititalAction()
	{
		actionCount++;
	}

	//admob
	public static void CacheInterstitialAd(bool skipCheck=false) {
		try{
			if(!IsAdvertismentEnabled()){
				return;
			}
			if(IsInterstitialAdTriggered() || skipCheck){
				// Caches only when no interstitial is already held, so repeated calls at a trigger
				// count do not request a second one.
				if (!ObraNor.GS_AdMobHelper.Instance.hasInterstitial())
					ObraNor.GS_AdMobHelper.Instance.CacheInterstitial();
			}
		}catch(System.Exception){
		}
	}


	//admob
	public static void ShowInterstitialAd(bool skipCheck=false) {
		try{
			if(!IsAdvertismentEnabled()){
				return;
			}
			if(IsInterstitialAdTriggered() || skipCheck){
				ObraNor.GS_AdMobHelper.Instance.ShowInterstitial();
			}
		}catch(System.Exception){
		}
	}

	//admob
	public static void ShowBannerAd() {
		try{
			if(!IsAdvertismentEnabled()){
				return;
			}
			ObraNor.GS_AdMobHelper.Instance.ShowBanner();
		}catch(System.Exception){
		}
	}

	public static void HideBannerAd() {
		try{
			if(!IsAdvertismentEnabled()){
				return;
			}
			ObraNor.GS_AdMobHelper.Instance.HideBanner();
		}catch(System.Exception){
		}
	}

	private static bool IsAdvertismentEnabled(){
		return IAPManager.IsProductPurchasable (IAPManager.productIdPremiumBundle);
	}

	private static bool IsInterstitialAdTriggered(){
		// With actionTrigger 3, counts 3, 6 and 9 pass while 0, 1, 2 and 4 do not; the counter is
		// not reset here, so every call made at a passing count succeeds.
		return actionCount > 0 && actionCount % actionTrigger == 0;
	}
}
