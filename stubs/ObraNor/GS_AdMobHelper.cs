// Stand-in for the banner and interstitial ad helper: no ads are shown; it records what was cached and shown.
using UnityEngine;

namespace ObraNor
{
    /// <summary>Ad helper; its public fields let a test see what the game asked for.</summary>
    public class GS_AdMobHelper
    {
        private static GS_AdMobHelper instance;

        /// <summary>True while an interstitial is cached and not yet shown.</summary>
        public bool interstitialCached;
        /// <summary>How many interstitials were shown.</summary>
        public int interstitialsShown;
        /// <summary>True while the banner is shown.</summary>
        public bool bannerShown;
        /// <summary>How many times Support was called.</summary>
        public int supportRequests;
        /// <summary>Test hook: while true every call throws, as a failing ad service does.</summary>
        public bool failing;

        static GS_AdMobHelper()
        {
            Engine.reset += () => instance = null;
        }

        public static GS_AdMobHelper Instance => instance ?? (instance = new GS_AdMobHelper());

        public void CacheInterstitial()
        {
            Fail();
            interstitialCached = true;
        }

        public bool hasInterstitial()
        {
            Fail();
            return interstitialCached;
        }

        /// <summary>Shows the cached interstitial and uses it up; without one nothing is shown.</summary>
        public void ShowInterstitial()
        {
            Fail();
            if (!interstitialCached)
            {
                return;
            }
            interstitialCached = false;
            interstitialsShown++;
        }

        public void ShowBanner()
        {
            Fail();
            bannerShown = true;
        }

        public void HideBanner()
        {
            Fail();
            bannerShown = false;
        }

        /// <summary>The helper's support link; only counted here.</summary>
        public void Support()
        {
            Fail();
            supportRequests++;
        }

        private void Fail()
        {
            if (failing)
            {
                throw new System.InvalidOperationException("The ad service failed.");
            }
        }
    }
}
