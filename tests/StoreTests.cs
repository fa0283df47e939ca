/*
 * Exercises the store, coin packs, ads, rewarded video and daily spin end to end. Each test builds
 * popups and scenes through the test helpers, then simulates purchases, ad views and engine
 * frames. It checks UI state, analytics events and coins. Purchases finish only through
 * UnityPurchasing.CompletePurchaseForTest. Coins are read both from GameManager.gameData and from
 * a freshly loaded GameData, so persisted values can be told apart from in-memory ones. Every test
 * relies on TestHost to reset statics, PlayerPrefs and the save folder beforehand, so owned
 * products and cached ads start empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraNor;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Store, coin packs, ads, rewarded video and the daily spin.
/// </summary>
public class StoreTests : TestHost
{
    /// <summary>
    /// Tests read and set this singleton's flags and counters directly, such as bannerShown,
    /// interstitialsShown and failing.
    /// </summary>
    static GS_AdMobHelper Ads => GS_AdMobHelper.Instance;

    /// <summary>
    /// Loads a new GameData rather than reading GameManager.gameData, so the result is what was
    /// written to the save.
    /// </summary>
    static int SavedCoins()
    {
        var data = new GameData();
        data.Load();
        return data.coins;
    }

    [Fact]
    public void StoreTicksOnlyACompletedPurchaseWhichGrantsAndIsSentToAnalytics()
    {
        GameManager.Initialize();
        var store = Scenes.MakePopup<CanvasStore>();
        Engine.Step();
        Assert.Equal("premiumbundle $0.99", store.titlePremiumBundle.text + " " + store.pricePremiumBundle.text);
        Assert.Equal("xpdoubler", store.titleXPDoubler.text);

        // Starting a purchase alone changes nothing: the button stays, no tick shows, coins stay
        // at 50 and analytics gets nothing until the store reports completion.
        store.OnPurchasePremiumBundle();
        Assert.True(store.buttonPremiumBundle.activeSelf);
        Assert.False(store.tickPremiumBundle.activeSelf);
        Assert.Equal(50, GameManager.gameData.coins);
        Assert.Empty(Analytics.sent);

        // Completion grants the bundle: saved coins go from 50 to 550, the premium button is
        // replaced by its tick, and the last-shot indicator button becomes visible.
        UnityPurchasing.CompletePurchaseForTest(IAPManager.productIdPremiumBundle);
        Assert.True(store.tickPremiumBundle.activeSelf);
        Assert.False(store.buttonPremiumBundle.activeSelf);
        Assert.True(store.buttonLastShotIndicator.activeSelf);
        Assert.Equal(550, SavedCoins());
        store.OnPurchaseLastShotIndicator();
        UnityPurchasing.CompletePurchaseForTest(IAPManager.productIdLastShotIndicator);
        Assert.True(store.tickLastShotIndicator.activeSelf);
        // One analytics event per completed purchase, in completion order, each carrying the
        // decimal value asserted here.
        Assert.Equal(new[] { new KeyValuePair<string, object>(IAPManager.productIdPremiumBundle, 299m),
            new KeyValuePair<string, object>(IAPManager.productIdLastShotIndicator, 199m) }, Analytics.sent);

        // A new popup must read ownership back on its own: both bought items show ticks, while the
        // unbought XP doubler still shows its button.
        var reopened = Scenes.MakePopup<CanvasStore>();
        Engine.Step();
        Assert.True(reopened.tickLastShotIndicator.activeSelf && !reopened.buttonPremiumBundle.activeSelf);
        Assert.True(reopened.buttonXPDoubler.activeSelf && !reopened.tickXPDoubler.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LastShotBarShowsTheLastShotsPowerOnlyOnceTheIndicatorIsBought(bool bought)
    {
        GameManager.Initialize();
        // When bought, the indicator is owned before the level loads.
        if (bought) { UnityPurchasing.CompletePurchaseForTest(IAPManager.productIdLastShotIndicator); }
        var game = Scenes.Level();
        BallController ball = null;
        // Polls up to 600 frames for the ball to exist and reach TurnSelf, assigning ball inside
        // the predicate so it can be used afterwards.
        Assert.True(Engine.RunUntil(() => (ball = UnityEngine.Object.FindObjectOfType<BallController>()) != null && ball.GetState() == BallState.TurnSelf, 600));
        // Two Jump presses 40 frames apart start and stop the charge; that timing is expected to
        // give a power between 0.3 and 0.4.
        Input.PressButton("Jump");
        Engine.Step(40);
        Input.PressButton("Jump");
        Engine.Step();
        float power = ball.GetPower();
        Assert.InRange(power, 0.3f, 0.4f);
        // After the shot, waits for the next turn; the last-power bar then holds that shot's power
        // to three decimals only when bought, and 0 otherwise.
        Assert.True(Engine.RunUntil(() => ball.GetState() == BallState.TurnSelf, 1200));
        Assert.Equal(bought ? power : 0, game.canvasGame.imageLastPower.fillAmount, 3);
    }

    [Fact]
    public void PurchasableBeforeTheStoreIsReadyThenForConsumablesAndUnownedDurablesOnly()
    {
        // No GameManager.Initialize here, so the popup keeps the placeholder texts asserted below
        // and its buy button stays visible.
        var store = Scenes.MakePopup<CanvasStore>();
        Engine.Step();
        store.OnPurchaseXPDoubler();
        Assert.Equal("titlePremiumBundle priceXPDoubler", store.titlePremiumBundle.text + " " + store.priceXPDoubler.text);
        Assert.True(store.buttonXPDoubler.activeSelf);
        Assert.True(IAPManager.IsProductPurchasable(IAPManager.productIdXPDoubler));

        GameManager.Initialize();
        // A coin pack id is the base id with a number appended; appending 1 gives the first pack.
        string pack = IAPManager.productIdCoinPack + 1;
        UnityPurchasing.CompletePurchaseForTest(IAPManager.productIdXPDoubler);
        UnityPurchasing.CompletePurchaseForTest(pack);
        // After completion, the durable XP doubler is no longer purchasable, while the unowned
        // indicator and the consumable pack still are; the bare base id with no number is reported
        // as not purchasable.
        Assert.False(IAPManager.IsProductPurchasable(IAPManager.productIdXPDoubler));
        Assert.True(IAPManager.IsProductPurchasable(IAPManager.productIdLastShotIndicator));
        Assert.True(IAPManager.IsProductPurchasable(pack));
        Assert.False(IAPManager.IsProductPurchasable(IAPManager.productIdCoinPack));
    }

    [Fact]
    public void CoinPackPaysItsCoinsOncePerCompletedTransactionAndClosesThePopup()
    {
        GameManager.Initialize();
        // Coins each pack id from 1 to 4 should add, indexed by id - 1.
        int[] amounts = { 200, 1200, 3200, 8000 };
        for (int id = 1; id <= 4; id++)
        {
            var coins = Scenes.MakePopup<CanvasCoins>();
            Engine.Step();
            Assert.Equal("coinpack4 $0.99", coins.titleCoinPack4.text + " " + coins.priceCoinPack4.text);
            int before = GameManager.gameData.coins;
            // Starting the purchase leaves the popup open and the saved coins unchanged.
            coins.OnPurchasePack(id);
            Engine.Step();
            // Unity's overloaded == makes a destroyed component equal null, which is how the later
            // check detects that the popup closed.
            Assert.True(coins != null);
            Assert.Equal(before, SavedCoins());

            // For example, id 2 adds 1200 to the saved total and the popup is destroyed after one
            // step.
            UnityPurchasing.CompletePurchaseForTest(IAPManager.productIdCoinPack + id);
            Engine.Step();
            Assert.True(coins == null);
            Assert.Equal(before + amounts[id - 1], SavedCoins());
        }
        // One analytics event per pack, in pack order, with the asserted values.
        Assert.Equal(new object[] { 149m, 699m, 1499m, 2999m }, Analytics.sent.Select(e => e.Value));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PausePopupShowsTheBannerUntilClosedUnlessPremiumIsOwned(bool premium)
    {
        GameManager.Initialize();
        if (premium) { UnityPurchasing.CompletePurchaseForTest(IAPManager.productIdPremiumBundle); }
        var pause = Scenes.MakePopup<CanvasPause>();
        // The banner shows as soon as the popup opens unless premium is owned; closing the popup
        // hides it after one step in both cases.
        Assert.Equal(!premium, Ads.bannerShown);
        pause.GetComponent<Popup>().Close();
        Engine.Step();
        Assert.False(Ads.bannerShown);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MenuHidesTheBannerCachesAnInterstitialAfterASecondAndShowsOneARun(bool premium)
    {
        GameManager.Initialize();
        if (premium) { UnityPurchasing.CompletePurchaseForTest(IAPManager.productIdPremiumBundle); }
        // The banner starts shown in the non-premium case, so the menu has to hide it.
        Ads.bannerShown = !premium;
        var menu = Make("CanvasMenu", null, typeof(CanvasMenu));
        Engine.Step();
        Assert.False(Ads.bannerShown);
        // 0.9 seconds after the menu opens, no interstitial is cached; by 1.1 seconds one is,
        // except with premium.
        Engine.Run(0.9f);
        Assert.False(Ads.hasInterstitial());
        Engine.Run(0.2f);
        Assert.Equal(!premium, Ads.hasInterstitial());
        // The video ad is available whether or not premium is owned.
        Assert.True(VideoAdManager.IsAdAvailable());
        Engine.Run(3f);
        Assert.Equal(premium ? 0 : 1, Ads.interstitialsShown);

        // A second menu in the same run shows no further interstitial, although one stays cached.
        UnityEngine.Object.Destroy(menu);
        Make("CanvasMenu", null, typeof(CanvasMenu));
        Engine.Run(5f);
        Assert.Equal(premium ? 0 : 1, Ads.interstitialsShown);
        Assert.Equal(!premium, Ads.hasInterstitial());
    }

    [Fact]
    public void EveryThirdLevelWinShowsAnInterstitialWhenOneIsCached()
    {
        GameManager.Initialize();
        Ads.CacheInterstitial();
        // One interstitial is cached and ShowInterstitialAd is called once before any win; the
        // expected list below must hold after that call.
        BannerAdManager.ShowInterstitialAd();
        var shownAt = new List<int>();
        for (int win = 1; win <= 9; win++)
        {
            // A second interstitial is cached only at win 4. Win 6 can therefore show one after
            // win 3 used up the first, and win 9 finds nothing cached.
            if (win == 4) { Ads.CacheInterstitial(); }
            var screen = Scenes.LevelComplete();
            Engine.Step();
            // A win counts as showing an ad when the shown counter has grown past the number of
            // wins recorded so far.
            if (Ads.interstitialsShown > shownAt.Count) { shownAt.Add(win); }
            UnityEngine.Object.Destroy(screen.gameObject);
        }
        Assert.Equal(new[] { 3, 6 }, shownAt);
    }

    [Fact]
    public void AFailingAdServiceNeverStopsTheGame()
    {
        GameManager.Initialize();
        // With the ad service failing, the pause popup, the menu and three level wins must still
        // run through.
        Ads.failing = true;
        Scenes.MakePopup<CanvasPause>().GetComponent<Popup>().Close();
        Make("CanvasMenu", null, typeof(CanvasMenu));
        Engine.Run(5f);
        Assert.True(GameManager.firstLaunch);
        CanvasLevelWin screen = null;
        for (int win = 1; win <= 3; win++) { screen = Scenes.LevelComplete(); Engine.Step(); }
        Assert.Equal("Level 1", screen.textLevel.text);
    }

    [Fact]
    public void AdHelperExampleButtonsCallTheHelperAndShowStatus()
    {
        var example = Make("AdMobExample", null, typeof(GS_AdMobHelperExample)).GetComponent<GS_AdMobHelperExample>();
        // The status Text is created under the example and assigned to statusTxt before any button
        // is used.
        var status = example.statusTxt = Make("Status", example.transform, typeof(Text)).GetComponent<Text>();
        example.CacheInterstitial();
        Assert.True(Ads.hasInterstitial());
        Assert.Equal("Caching Interstitial", status.text);
        example.ShowInterstitial();
        Assert.Equal(1, Ads.interstitialsShown);
        Assert.Equal("Now to Show Interstitial", status.text);
        example.ShowBanner();
        Assert.True(Ads.bannerShown);
        example.HideBanner();
        Assert.False(Ads.bannerShown);
        // HideBanner leaves the status text set by ShowBanner unchanged.
        Assert.Equal("Now Showing Banner", status.text);
        example.Support();
        Assert.Equal(1, Ads.supportRequests);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RewardedVideoLocksInputAndMusicWhilePlayingThenPays25ForACompletedViewAndCloses(bool completed)
    {
        GameManager.Initialize();
        // Decides whether the simulated view counts as completed.
        Vungle.completeViews = completed;
        var events = Make("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();
        var navigator = Make("Navigator", null, typeof(Navigator)).GetComponent<Navigator>();
        var music = Make("BackgroundMusic", null, typeof(BackgroundMusic)).GetComponent<AudioSource>();
        music.volume = 0.8f;
        var video = Scenes.MakePopup<CanvasVideo>();
        bool lockedWhilePlaying = false;
        // Captures the lock state at the moment the ad finishes: event system and navigator
        // disabled, music muted.
        Vungle.onAdFinishedEvent += e => lockedWhilePlaying = !events.enabled && !navigator.enabled && music.volume == 0;

        // Watch completes within the call: on return the finish event has fired and input and
        // music volume are restored. The 25 coins are added to the starting 50 only for a
        // completed view.
        video.Watch();
        Assert.True(lockedWhilePlaying);
        Assert.True(events.enabled && navigator.enabled);
        Assert.Equal(0.8f, music.volume);
        Assert.Equal(completed ? 75 : 50, SavedCoins());
        Engine.Step();
        // The popup is destroyed after one more step.
        Assert.True(video == null);
    }

    [Fact]
    public void DailySpinIsFreeOnceADayThenCountsDownAndVideoSpinsPayTooButNotWhenHidden()
    {
        GameManager.Initialize();
        var spin = Scenes.SpinPopup();
        var wheel = spin.spinWheel;
        int paid = 0;
        wheel.OnSpinFinished += reward => paid = reward;
        Engine.Step();
        // Labels of the first and eighth slots.
        Assert.Equal(new[] { "10", "250" }, new[] { wheel.textBonuses[0].text, wheel.textBonuses[7].text });
        Assert.True(spin.contentFreeSpin.activeSelf && !spin.contentVideoSpin.activeSelf);

        spin.Spin();
        // A free spin stores the next free time in PlayerPrefs as DateTime ticks, about 24 hours
        // ahead.
        var next = new DateTime(long.Parse(PlayerPrefs.GetString(PlayerPrefKeys.NextFreeSpin)));
        Assert.InRange((next - DateTime.Now).TotalHours, 23.99, 24);
        Assert.True(Engine.RunUntil(() => paid > 0, 600));
        Assert.Equal(50 + paid, SavedCoins());
        // Seconds after the spin, the countdown reads 23:59:5x and the popup has swapped the
        // free-spin content for the video-spin content.
        Assert.Contains("23:59:5", spin.textTimer.text);
        Assert.True(spin.contentVideoSpin.activeSelf && !spin.contentFreeSpin.activeSelf && spin.contentWatchButton.activeSelf);

        int coins = GameManager.gameData.coins;
        paid = 0;
        // A completed video spin pays like the free one.
        spin.Watch();
        Assert.True(Engine.RunUntil(() => paid > 0, 600));
        Assert.Equal(coins + paid, SavedCoins());

        coins = GameManager.gameData.coins;
        paid = 0;
        // An incomplete view gives no spin: nothing is paid within 5 seconds.
        Vungle.completeViews = false;
        spin.Watch();
        Engine.Run(5f);
        Assert.Equal(0, paid);
        // With the popup inactive, a spin started directly on the wheel still reports a reward,
        // but the saved coins do not change.
        spin.gameObject.SetActive(false);
        wheel.Spin();
        Assert.True(Engine.RunUntil(() => paid > 0, 600));
        Assert.Equal(coins, SavedCoins());

        var reopened = Scenes.SpinPopup();
        Engine.Step(2);
        Assert.True(reopened.contentVideoSpin.activeSelf && !reopened.contentFreeSpin.activeSelf);
        // Moving the next free time one second into the past makes a newly opened popup offer the
        // free spin again.
        PlayerPrefs.SetString(PlayerPrefKeys.NextFreeSpin, DateTime.Now.AddSeconds(-1).Ticks.ToString());
        reopened = Scenes.SpinPopup();
        Engine.Step(2);
        Assert.True(reopened.contentFreeSpin.activeSelf && !reopened.contentVideoSpin.activeSelf);
    }

    [Fact]
    public void WheelTurnsTwoOrThreeTimesAndStopsInsideASlotPickedByWeight()
    {
        GameManager.Initialize();
        var wheel = Scenes.SpinPopup().spinWheel;
        // Only odd slots carry weight, so every result must come from slot 1, 3, 5 or 7.
        wheel.weights = new[] { 0f, 1f, 0f, 1f, 0f, 1f, 0f, 1f };
        int paid = 0;
        wheel.OnSpinFinished += reward => paid = reward;
        Engine.Step();
        var turns = new HashSet<int>();
        for (int n = 0; n < 12; n++)
        {
            // total sums signed per-frame angle changes so that whole turns are counted, since
            // eulerAngles wraps at 360.
            float total = 0, last = 0;
            paid = 0;
            wheel.Spin();
            Assert.True(Engine.RunUntil(() =>
            {
                float z = wheel.wheel.eulerAngles.z;
                // DeltaAngle returns the shortest signed step, so the sum is right only while the
                // wheel turns less than 180 degrees per frame.
                total += Mathf.DeltaAngle(last, z);
                last = z;
                return paid > 0;
            }, 600));
            // The slot is found by reward value; IndexOf returns the first match.
            int slot = Array.IndexOf(wheel.rewards, paid);
            Assert.Equal(1, slot % 2);
            // Each slot spans 45 degrees, and the stop must land at least 4.95 degrees inside it.
            // For slot 3, total % 360 must lie between 139.95 and 175.05.
            Assert.InRange(total % 360 - 45 * slot, 4.95f, 40.05f);
            // Whole turns; across 12 spins, 2 and 3 must both occur and nothing else.
            turns.Add((int)(total / 360));
        }
        Assert.Equal(new[] { 2, 3 }, turns.OrderBy(t => t));
    }
}
