/*
 * Menu tests that build or load each menu, drive it through button presses, arrow keys and engine
 * steps, and read back labels, active flags, PlayerPrefs and saved GameData. The private helpers
 * press a button's AnimatedButton, check whether a button is dimmed, and collect the activeSelf
 * flags of objects. Most tests start from GameManager.Initialize and then change single levels,
 * coins or PlayerPrefs keys to set up the case. Save checks load a fresh GameData, so a passing
 * check shows the value was written to storage and not only changed in memory. Tests that change a
 * shared setting, such as the culture or the system language, restore it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ricimi;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level select, buddies, lobby, settings, rating, about and links, coins panel and language.
/// </summary>
public class MenusTests : TestHost
{
    /// <summary>
    /// Both overloads press through the AnimatedButton on the same game object, so they only work
    /// on objects that carry one.
    /// </summary>
    private static void Press(Component c) => c.GetComponent<AnimatedButton>().Press();
    private static void Press(GameObject go) => go.GetComponent<AnimatedButton>().Press();
    /// <summary>
    /// A button counts as dimmed only when both are true: it is not interactable, and the second
    /// Image that GetComponentsInChildren returns has alpha below 0.2.
    /// </summary>
    private static bool Dimmed(GameObject button) =>
        !button.GetComponent<AnimatedButton>().interactable && button.GetComponentsInChildren<Image>()[1].color.a < 0.2f;
    /// <summary>
    /// Keeps the input order, so the result can be compared position by position with an expected
    /// array.
    /// </summary>
    private static bool[] Active(GameObject[] objects) => objects.Select(o => o.activeSelf).ToArray();

    [Fact]
    public void LevelSelectPagesCoursesWithStarTotalsAndStopsAtTheEnds()
    {
        GameManager.Initialize();
        var levels = GameManager.gameData.levels;
        // Level index 20 at par and index 21 two over par give 3 + 2 = 5 stars, which is the page
        // total asserted below.
        levels[20].bestStrokes = levels[20].par;
        levels[21].bestStrokes = levels[21].par + 2;
        // The saved index 23 falls on the third page of ten levels, which holds indices 20 to 29
        // and is labelled "3/6".
        PlayerPrefs.SetInt(PlayerPrefKeys.SelectedLevel, 23);
        SceneSelector.prevScene = GameManager.SceneMenuLobby;
        var canvas = Scenes.MenuLevels();
        Engine.Step();
        Assert.Equal(("3/6", "5", "21"), (canvas.textCourses.text, canvas.textStars.text, canvas.levels[0].textLevel.text));
        Assert.Equal(new[] { true, true, false }, Active(canvas.levels[1].stars));
        // The first slot keeps its lock even with a best score, because the setup never sets
        // isUnlocked.
        Assert.True(canvas.levels[0].imageLocked.activeSelf);
        Assert.Equal(GameManager.SceneMenuLobby, canvas.sceneTransition.scene);

        // The pages go from 3 to 4 by button, to 5 by arrow key and to 6 by button; the fourth
        // move has no page to reach and is held at 6.
        Press(canvas.buttonNext);
        Input.PressKey(KeyCode.RightArrow);
        Engine.Step();
        Press(canvas.buttonNext);
        Press(canvas.buttonNext);
        Assert.Equal("6/6", canvas.textCourses.text);
        Assert.True(Dimmed(canvas.buttonNext));
        Input.PressKey(KeyCode.LeftArrow);
        Engine.Step();
        Assert.Equal("5/6", canvas.textCourses.text);
        Assert.False(Dimmed(canvas.buttonNext));
        // Going from page 5 to page 1 takes four presses, so the two extra presses check that the
        // first page also stops.
        for (int i = 0; i < 6; i++) { Press(canvas.buttonPrev); }
        Assert.Equal(("1/6", "1", "0"), (canvas.textCourses.text, canvas.levels[0].textLevel.text, canvas.textStars.text));
        Assert.True(Dimmed(canvas.buttonPrev));
        // The first level shows as new and not locked even in fresh data.
        Assert.True(canvas.levels[0].imageNew.activeSelf);
        Assert.False(canvas.levels[0].imageLocked.activeSelf);
    }

    [Fact]
    public void PagesCountOnlyFullCoursesFromTheLastPage()
    {
        GameManager.Initialize();
        // Initialize yields 60 levels, and five more make 65, which is not enough for a seventh
        // page of ten, so the count stays at 6.
        for (int i = 0; i < 5; i++) { GameManager.gameData.levels.Add(new LevelData()); }
        PlayerPrefs.SetInt(PlayerPrefKeys.SelectedLevel, 59);
        var canvas = Scenes.MenuLevels();
        Engine.Step();
        // From page 6, neither the button nor the arrow key moves past the last full page.
        Press(canvas.buttonNext);
        Input.PressKey(KeyCode.RightArrow);
        Engine.Step();
        Assert.Equal(("6/6", "60"), (canvas.textCourses.text, canvas.levels[9].textLevel.text));
        Assert.True(Dimmed(canvas.buttonNext));
        Assert.False(Dimmed(canvas.buttonPrev));
    }

    [Fact]
    public void LockedLevelUnlocksForExactlyItsPriceElseOpensCoins()
    {
        var canvas = Scenes.MenuLevels();
        Engine.Step();
        for (int i = 1; i <= 2; i++)
        {
            // Slots 1 and 2 each cost 25, so both purchases together use up the 50 starting coins.
            Press(canvas.levels[i]);
            var popup = Popup.activePopup.GetComponent<CanvasLevelLocked>();
            // The price label is only set after a step, so the step must come before the read.
            Engine.Step();
            Assert.Equal("25", popup.textPrice.text);
            popup.Unlock();
            Popup.activePopup.Close();
            Engine.Step();
        }
        Assert.Equal(new[] { false, false, true }, canvas.levels.Skip(1).Take(3).Select(l => l.imageLocked.activeSelf));
        Assert.True(canvas.levels[2].imageNew.activeSelf);
        Assert.Equal(0, GameManager.gameData.coins);

        // Slot 3 is bought with 0 coins, so Unlock leaves it locked and opens the coins popup
        // instead.
        Press(canvas.levels[3]);
        Popup.activePopup.GetComponent<CanvasLevelLocked>().Unlock();
        Assert.Equal("PopupCoins(Clone)", Popup.activePopup.name);
        // Loading a fresh GameData shows that both purchases, and the failed one, were saved.
        var saved = new GameData();
        saved.Load();
        Assert.Equal(0, saved.coins);
        Assert.Equal(new[] { LevelState.New, LevelState.New, LevelState.Locked }, saved.levels.Skip(1).Take(3).Select(l => l.GetState()));
    }

    [Fact]
    public void UnlockedLevelShowsItsRecordAndStartsTheGame()
    {
        GameManager.Initialize();
        var level = GameManager.gameData.levels[2];
        level.isUnlocked = true;
        (level.bestStrokes, level.bestTime, level.totalStrokes, level.totalFalls) = (2, 75.5f, 9, 1);
        var canvas = Scenes.MenuLevels();
        Engine.Step();
        Press(canvas.levels[0]);
        var popup = Popup.activePopup.GetComponent<CanvasLevelUnlocked>();
        // Slot 0 has no best strokes or time, so it shows dashes and no stars.
        Assert.Equal(("-", "-"), (popup.textBestScore.text, popup.textBestTime.text));
        Assert.Equal(new[] { false, false, false }, Active(popup.stars));
        Popup.activePopup.Close();

        Press(canvas.levels[2]);
        popup = Popup.activePopup.GetComponent<CanvasLevelUnlocked>();
        // The best score "-1" is 2 strokes against a par of 3, and 75.5 seconds shows as "01:15".
        Assert.Equal(new[] { "Level 3", "3", "01:00", "-1", "01:15", "9", "1" },
            new[] { popup.textTitle, popup.textPar, popup.textTime, popup.textBestScore, popup.textBestTime, popup.textStrokes, popup.textFalls }.Select(t => t.text));
        Assert.Equal(Color.green, popup.textBestScore.color);
        Assert.Equal(new[] { true, true, true }, Active(popup.stars));
        popup.StartGame();
        Engine.Step();
        Assert.Equal("Level0003", SceneManager.GetActiveScene().name);
        // The saved selection is the level index (2), while the scene name uses the level number
        // (Level0003).
        Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel));
    }

    [Fact]
    public void BuddiesStartOnTheSavedBuddySlideOneAtATimeBuyAndSelect()
    {
        GameManager.Initialize();
        PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId, 1);
        PlayerPrefs.SetInt(PlayerPrefKeys.SkinId, 1);
        var canvas = Scenes.MeneBuddies();
        var buddies = canvas.characterSelector.GetComponentsInChildren<PlayerCustomizer>();
        Func<int, Material> skin = i => buddies[i].GetComponentInChildren<Renderer>().sharedMaterial;
        Engine.Step();
        // BuddyId 1 opens on the second slide, "2/10", and that buddy wears saved skin 1.
        Assert.Equal(("2/10", "Buddy1"), (canvas.textCounter.text, canvas.textName.text));
        Assert.Equal(buddies[1].skins[1], skin(1));
        Assert.Equal("LookAround", buddies[1].GetAnimator().lastTrigger);
        // The order is buy, locked, select: buddy 1 is not owned yet, so the select button is
        // hidden.
        Assert.Equal(new[] { true, true, false }, Active(new[] { canvas.buttonBuy, canvas.imageLocked, canvas.buttonSelect }));

        // The half second lets the slide finish; the arrow key then finds nothing left of slide 1
        // and leaves the counter at 1/10.
        Press(canvas.buttonPrev);
        Engine.Run(0.5f);
        Input.PressKey(KeyCode.LeftArrow);
        Engine.Step();
        Assert.Equal("1/10", canvas.textCounter.text);
        Assert.True(Dimmed(canvas.buttonPrev));
        Assert.Equal(0f, buddies[0].transform.position.x, 3);
        // The second press comes before the first slide has run and is dropped, so the counter
        // only reaches 2/10.
        Press(canvas.buttonNext);
        Press(canvas.buttonNext);
        Engine.Run(0.5f);
        Assert.Equal("2/10", canvas.textCounter.text);
        Assert.Equal(0f, buddies[1].transform.position.x, 3);
        // After sliding back, buddy 1 shows skin 0 instead of the saved skin 1.
        Assert.Equal(buddies[1].skins[0], skin(1));

        // With 50 coins the purchase fails and opens the coins popup; the balance stays at 50.
        Press(canvas.buttonBuy);
        Assert.Equal("PopupCoins(Clone)", Popup.activePopup.name);
        // While the coins popup is open, every renderer under the selector is hidden, and they
        // show again once it closes and half a second passes.
        Engine.Step(2);
        Assert.All(canvas.characterSelector.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
        Popup.activePopup.Close();
        Engine.Run(0.5f);
        Assert.All(canvas.characterSelector.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
        Assert.Equal(50, GameManager.gameData.coins);

        // At 100 coins the purchase succeeds and leaves 0, which shows that this buddy costs 100.
        GameManager.gameData.coins = 100;
        Press(canvas.buttonBuy);
        Assert.True(canvas.buttonSelect.activeSelf);
        var saved = new GameData();
        saved.Load();
        Assert.Equal((0, true), (saved.coins, saved.unlockedBuddies.Contains(1)));
        // Selecting stores the buddy and skin 0 and returns to the home scene.
        Press(canvas.buttonSelect);
        Engine.Step();
        Assert.Equal((1, 0), (PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId), PlayerPrefs.GetInt(PlayerPrefKeys.SkinId)));
        Assert.Equal(GameManager.SceneMenuHome, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LobbySeatsAddRemoveAndPickASeatsBuddy()
    {
        GameManager.Initialize();
        GameManager.gameData.unlockedBuddies.Add(9);
        PlayerPrefs.SetInt(PlayerPrefKeys.BuddyCount, 3);
        // SkinId2 is the second player's skin, and the assert below finds it on the seat that uses
        // the Player2 layer.
        PlayerPrefs.SetInt(PlayerPrefKeys.SkinId2, 1);
        Scenes.Register();
        SceneManager.LoadScene(GameManager.SceneMenuLobby);
        Engine.Step(2);
        var lobby = UnityEngine.Object.FindObjectOfType<CanvasLobby>();
        Func<PlayerCustomizer[]> seats = () => UnityEngine.Object.FindObjectsOfType<PlayerCustomizer>();
        Assert.Equal(("Players 3/4", "Player 2"), (lobby.textPlayers.text, lobby.textPlayer2.text));
        Assert.Equal(new[] { true, true, true, false }, Active(lobby.playerPanels));
        var seat2 = seats().Single(p => p.gameObject.layer == LayerMask.NameToLayer("Player2"));
        Assert.Equal(seat2.skins[1], seat2.GetComponentInChildren<Renderer>().sharedMaterial);

        // From 3 seats, the first press gives 4 and the second is held at the maximum of 4.
        Press(lobby.buttonNext);
        Press(lobby.buttonNext);
        Assert.Equal(("Players 4/4", 4, true), (lobby.textPlayers.text, seats().Length, Dimmed(lobby.buttonNext)));
        // From 4 seats, two presses give 2 and the third is held at the minimum of 2; the step
        // lets the removed seat objects go before the count.
        for (int i = 0; i < 3; i++) { Press(lobby.buttonPrev); }
        Engine.Step();
        Assert.Equal(("Players 2/4", 2, true), (lobby.textPlayers.text, seats().Length, Dimmed(lobby.buttonPrev)));
        Press(lobby.transform.Find("ButtonPlay"));
        Assert.Equal(GameMode.Hotseat, GameManager.gameMode);

        // The buddy button on the second panel opens the buddies menu for player 2, and by then
        // the lobby has saved the seat count of 2.
        Press(lobby.playerPanels[1].transform.Find("ButtonBuddy"));
        Engine.Step();
        Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefKeys.BuddyCount));
        var buddies = UnityEngine.Object.FindObjectOfType<CanvasBuddies>();
        Assert.Equal(("9/10", GameManager.SceneMenuLobby), (buddies.textCounter.text, buddies.sceneTransition.scene));
        // Buddy 9 is the tenth and last slide, so the next button dims.
        Press(buddies.buttonNext);
        Assert.True(Dimmed(buddies.buttonNext));
        Press(buddies.buttonSelect);
        Engine.Step(2);
        // The choice goes to player 2's keys, and that player's skin is reset to 0.
        Assert.Equal((8, 9, 0), (PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId), PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId2), PlayerPrefs.GetInt(PlayerPrefKeys.SkinId2)));
        seat2 = seats().Single(p => p.gameObject.layer == LayerMask.NameToLayer("Player2"));
        Assert.Equal("Buddy9", seat2.displayName);
    }

    [Fact]
    public void SettingsToggleStartsFromAndSavesImageEffects()
    {
        PlayerPrefs.SetInt(PlayerPrefKeys.ImageEffectsOn, 1);
        // Make builds bare objects, so the test fills in the settings fields and attaches the
        // toggle listener itself.
        var settings = Make("CanvasSettings", null, typeof(CanvasSettings)).GetComponent<CanvasSettings>();
        settings.toggleImageEffects = Make("ToggleImageEffects", settings.transform, typeof(Toggle)).GetComponent<Toggle>();
        settings.togglePushNotifications = Make("TogglePush", settings.transform, typeof(Toggle)).GetComponent<Toggle>();
        settings.textPushNotifications = Make("TextPush", settings.transform, typeof(Text)).GetComponent<Text>();
        settings.toggleImageEffects.onValueChanged.AddListener(_ => settings.OnToggleImageEffects());
        Engine.Step();
        Assert.True(settings.toggleImageEffects.isOn);
        // The push notification toggle and its text are hidden after the first step.
        Assert.False(settings.togglePushNotifications.gameObject.activeSelf || settings.textPushNotifications.gameObject.activeSelf);
        // Setting isOn fires the listener, which stores the new state right away.
        settings.toggleImageEffects.isOn = false;
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefKeys.ImageEffectsOn));
    }

    private static GameObject RatingPopup()
    {
        var popup = Engine.Prefab("PopupRating");
        popup.AddComponent<Popup>();
        // RatingButton gives the popup the Rate call that marks the game as rated.
        popup.AddComponent<RatingButton>();
        return popup;
    }

    private static void OpenHome(GameObject ratingPopup)
    {
        SceneManager.LoadScene(GameManager.SceneMenuHome);
        Engine.Step();
        // The rating popup prefab goes on the PopupOpener found on the new MenuHome object.
        Make("MenuHome", null, typeof(RatingAction), typeof(RatingOpener)).GetComponent<PopupOpener>().popupPrefab = ratingPopup;
    }

    [Fact]
    public void RatingOpensOnEveryFifthVisitAfterItsDelayUntilRated()
    {
        GameObject rating = RatingPopup();
        var opened = new List<int>();
        // Each visit to the home scene adds one rating action, and the popup may appear only
        // between 0.9 and 1.1 seconds after the visit.
        for (int visit = 1; visit <= 15; visit++)
        {
            OpenHome(rating);
            Engine.Run(0.9f);
            Assert.Null(Popup.activePopup);
            Engine.Run(0.2f);
            if (Popup.activePopup == null) { continue; }
            opened.Add(visit);
            // Rating at visit 10 stops both the popup and the counting, so 15 visits leave 10
            // actions and 2 opens.
            if (visit == 10) { Popup.activePopup.GetComponent<RatingButton>().Rate(); }
            Popup.activePopup.Close();
        }
        Assert.Equal(new[] { 5, 10 }, opened);
        Assert.Equal((10, 2, 1), (PlayerPrefs.GetInt(PlayerPrefKeys.RatingActions), PlayerPrefs.GetInt(PlayerPrefKeys.RatingOpens), PlayerPrefs.GetInt(PlayerPrefKeys.Rated)));
    }

    [Theory]
    [InlineData(4, 2, 0, true)]
    [InlineData(9, 3, 0, false)]
    [InlineData(5, 0, 1, false)]
    public void RatingOpensOnlyOnMultiplesOfFiveUnderTheOpenLimitUnlessRated(int actions, int opens, int rated, bool open)
    {
        PlayerPrefs.SetInt(PlayerPrefKeys.RatingActions, actions);
        PlayerPrefs.SetInt(PlayerPrefKeys.RatingOpens, opens);
        PlayerPrefs.SetInt(PlayerPrefKeys.Rated, rated);
        OpenHome(RatingPopup());
        Engine.Run(1.1f);
        Assert.Equal(open, Popup.activePopup != null);
        // RatingOpens goes up by one only when the popup actually opens.
        Assert.Equal(open ? opens + 1 : opens, PlayerPrefs.GetInt(PlayerPrefKeys.RatingOpens));
    }

    [Fact]
    public void AboutShowsTheVersionAndLinksOpenOnlyWhenSet()
    {
        var about = Make("CanvasAbout", null, typeof(CanvasAbout)).GetComponent<CanvasAbout>();
        about.labelVersion = Make("LabelVersion", about.transform, typeof(Text)).GetComponent<Text>();
        about.buttonPrivacy = Make("ButtonPrivacy", about.transform, typeof(UrlButton));
        about.buttonRate = Make("ButtonRate", about.transform, typeof(UrlMultiButton));
        var privacy = about.buttonPrivacy.GetComponent<UrlButton>();
        var rate = about.buttonRate.GetComponent<UrlMultiButton>();
        Engine.Step();
        Assert.EndsWith(" v" + GameManager.VersionGame, about.labelVersion.text);

        // With no URL set, Open does nothing and openedURL stays null.
        privacy.Open();
        Assert.Null(Application.openedURL);
        privacy.url = "https://example.com/privacy";
        privacy.Open();
        Assert.Equal(privacy.url, Application.openedURL);
        (rate.url, rate.urlIOS, rate.urlUWP) = ("u", "ios", "uwp");
        rate.Open();
        Assert.Equal(privacy.url, Application.openedURL);
        rate.urlAndroid = "android";
        rate.Open();
        Assert.Equal("android", Application.openedURL);
    }

    [Fact]
    public void CoinsPanelShowsAndFollowsTheBalance()
    {
        var culture = CultureInfo.CurrentCulture;
        // The invariant culture makes the group separator a comma for "1,234,567"; the finally
        // block restores the culture for other tests.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            GameManager.Initialize();
            var panel = Make("PanelCoins", null, typeof(PanelCoins)).GetComponent<PanelCoins>();
            panel.labelCoins = Make("LabelCoins", panel.transform, typeof(Text)).GetComponent<Text>();
            GameManager.gameData.coins = 0;
            Engine.Step();
            Assert.Equal("0", panel.labelCoins.text);
            GameManager.gameData.coins = 1234567;
            // The label follows the new balance after one step, without any call from outside.
            Engine.Step();
            Assert.Equal("1,234,567", panel.labelCoins.text);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void LanguageFollowsTheSystemAndFallsBackToEnglish()
    {
        string french = Path.Combine(AppContext.BaseDirectory, "Languages", "fr.txt");
        var system = Application.systemLanguage;
        try
        {
            // Only a French file is written, so German has no file and falls back to the built-in
            // English text.
            File.WriteAllText(french, "Shared.Player=Joueur");
            Application.systemLanguage = SystemLanguage.French;
            Make("Globalization", null, typeof(GlobalizationManager));
            Engine.Step();
            Assert.Equal("Joueur", LanguageManager.Instance.GetTextValue("Shared.Player"));
            Application.systemLanguage = SystemLanguage.German;
            // A new GlobalizationManager is made so that the changed system language is read
            // again.
            Make("Globalization", null, typeof(GlobalizationManager));
            Engine.Step();
            Assert.Equal("Player", LanguageManager.Instance.GetTextValue("Shared.Player"));
        }
        finally
        {
            File.Delete(french);
            Application.systemLanguage = system;
        }
    }
}
