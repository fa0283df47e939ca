/*
 * Gameplay tests that load Level0001, play shots by holding and releasing Jump until the ball's
 * power matches a target distance, and step the engine until the ball state or scene changes. The
 * helpers find the ball whose turn it is by its state, measure its distance to the flag, and call
 * private trigger methods through reflection. Tests check stars, rewards, saved bests and coins
 * after a win, hotseat turn order and scoreboard ranks, the out-of-time video offer, the pause and
 * help freeze, respawn after a fall, the power meter's swing, announcer picks and the analytics
 * sent by the win screen. Most cases end by loading a fresh GameData to confirm what was saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ricimi;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Playing a level through GameController, as the example builds and plays it.</summary>
public class PlayTests : TestHost
{
    private static GameController Play(int players = 1)
    {
        // Hotseat mode and the player count must be set before the level loads, so the level
        // builds every seat.
        if (players > 1)
        {
            GameManager.gameMode = GameMode.Hotseat;
            PlayerPrefs.SetInt(PlayerPrefKeys.BuddyCount, players);
        }
        Scenes.Register();
        SceneManager.LoadScene("Level0001");
        Engine.Step(2);
        return Object.FindObjectOfType<GameController>();
    }

    /// <summary>
    /// The current ball is the first one whose state is PoweringDown or earlier in BallState order,
    /// which covers waiting and charging but not moving.
    /// </summary>
    private static BallController Current() => Object.FindObjectsOfType<BallController>().FirstOrDefault(b => b.GetState() <= BallState.PoweringDown);

    private static float ToHole(BallController ball) => (Object.FindObjectOfType<FlagController>().transform.position - ball.GetPosition()).magnitude;

    private static string Scene() => SceneManager.GetActiveScene().name;

    /// <summary>Charges the ball whose turn it is with Jump and shoots it with Jump so that it rolls the distance.</summary>
    private static BallController Shoot(float distance, bool wait = true)
    {
        // Waits, within the given limit, until some ball can take a shot.
        Engine.RunUntil(() => Current() != null, 10);
        BallController ball = Current();
        Input.PressButton("Jump");
        Engine.Step();
        // PowerFor maps the wanted distance and the ball's maxPower to a power level, and the
        // meter runs until it reaches that level.
        float power = Program.PowerFor(distance, ball.maxPower);
        Engine.RunUntil(() => ball.GetPower() >= power);
        Input.PressButton("Jump");
        // With wait set, the helper returns only once the ball has stopped and handed over the
        // turn; without it, the caller can act while the ball is still in motion.
        if (wait) { Engine.RunUntil(() => ball.GetState() >= BallState.TurnOpp, 1200); }
        return ball;
    }

    [Fact]
    public void SoloRoundInParGivesStarsBestsUnlockAndCoins()
    {
        GameManager.Initialize();
        PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId, 3);
        PlayerPrefs.SetInt(PlayerPrefKeys.SkinId, 2);
        Play();
        var buddy = Object.FindObjectOfType<PlayerController>();
        var customizer = buddy.GetComponent<PlayerCustomizer>();
        Assert.Equal(("Buddy3", customizer.skins[2]), (customizer.displayName, buddy.GetComponentInChildren<Renderer>().sharedMaterial));
        BallController ball = Shoot(6, false);
        // Knocked off the line, the ball's next aim points at the hole.
        Assert.True(Engine.RunUntil(() => ball.GetState() == BallState.Moving, 120));
        // Moving the ball while it rolls leaves it off the straight line, so the next shot must
        // aim at the hole to go in.
        ball.transform.position = new Vector3(2, 0, 2);
        Engine.RunUntil(() => ball.GetState() >= BallState.TurnOpp, 1200);
        // The first, long shot plays the Swing animation, and the short final shot plays Putt.
        Assert.Equal("Swing", buddy.GetComponentInChildren<Animator>().lastTrigger);
        Assert.Equal(LayerMask.NameToLayer("Player1"), buddy.gameObject.layer);
        Shoot(ToHole(ball));
        Assert.Equal("Putt", buddy.GetComponentInChildren<Animator>().lastTrigger);
        Assert.Equal(BallState.Finished, ball.GetState());
        Assert.False(ball.IsActive());
        float time = GameManager.levelStatistics.elapsedTime;
        Assert.True(Engine.RunUntil(() => Scene() == GameManager.SceneLevelComplete, 300));

        var win = Object.FindObjectOfType<CanvasLevelWin>();
        Assert.All(win.imageStars, star => Assert.Same(win.starActive, star.sprite));
        // Two strokes on par 2 score "0" and earn "+15", which takes the 50 starting coins to 65.
        Assert.Equal(new[] { "Level 1", "2", "0", "+15" }, new[] { win.textLevel.text, win.textPar.text, win.textScore.text, win.textReward.text });
        Assert.True(win.popupVideo.activeSelf);
        Assert.False(win.popupScoreboard.activeSelf);
        var saved = new GameData();
        saved.Load();
        Assert.Equal(65, saved.coins);
        Assert.Equal(2, saved.levels[0].bestStrokes);
        // The saved best time is the elapsed time read as the ball went in, and it must be over 3
        // seconds.
        Assert.Equal(time, saved.levels[0].bestTime, 2);
        Assert.True(time > 3);
        Assert.Equal(LevelState.New, saved.levels[1].GetState());
        Assert.Equal(LevelState.Unlocked, saved.levels[0].GetState());
    }

    [Fact]
    public void HotseatTurnsAlternateSkipTheHoledAndRankOnTheScoreboard()
    {
        GameManager.Initialize();
        PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId, 3);
        PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId2, 5);
        Play(2);
        var turns = new List<int>();
        BallController first = Shoot(6);
        turns.Add(first.GetId());
        Engine.Step();
        // Players are sorted by layer so that player 1 comes first.
        Assert.Equal(new[] { "Goldie", "Buddy5" }, Object.FindObjectsOfType<PlayerCustomizer>().OrderBy(p => p.gameObject.layer).Select(p => p.displayName));
        // The second player sinks the hole in one shot, and the turn goes back to the first
        // player, who then holes out.
        turns.Add(Shoot(Scenes.HoleDistance).GetId());
        Assert.True(Engine.RunUntil(() => Current() == first, 10));
        turns.Add(Shoot(ToHole(first)).GetId());
        // The turn order is 0, 1, 0, with 2 and 1 strokes.
        Assert.Equal(new[] { 0, 1, 0 }, turns);
        Assert.Equal(new[] { 2, 1 }, GameManager.levelStatistics.players.Select(p => p.strokes));
        Assert.True(Engine.RunUntil(() => Scene() == GameManager.SceneLevelComplete, 300));

        var board = Object.FindObjectOfType<CanvasScoreboard>();
        Assert.NotNull(board);
        // The board rows follow player order: player 2 at -1 gets the first badge sprite, and
        // player 1 at 0 gets the second.
        Assert.Same(board.spriteBadges[1], board.imageBadges[0].sprite);
        Assert.Same(board.spriteBadges[0], board.imageBadges[1].sprite);
        Assert.Equal(new[] { "0", "-1" }, board.textScores.Take(2).Select(t => t.text));
        Assert.False(board.textNames[2].gameObject.activeSelf);
        // The saved best is the lowest strokes of either player.
        Assert.Equal(1, GameManager.gameData.levels[0].bestStrokes);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OutOfTimeOffersAVideoForMoreTimeElseTheLevelFails(bool watch)
    {
        GameController game = Play();
        Shoot(6);
        // The wait limit leaves room for the 40-second level clock to run out.
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<CanvasOutOfTime>() != null, 60 * 40));
        var popup = Object.FindObjectOfType<CanvasOutOfTime>();
        Assert.True(popup.contentVideo.activeSelf);
        // The popup stops time and shows the clock at zero.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("00:00", game.canvasGame.labelTime.text);
        if (watch)
        {
            // Watching the video closes the popup, restarts time and adds 30 seconds.
            popup.WatchVideo();
            Engine.Step();
            Assert.Null(Object.FindObjectOfType<CanvasOutOfTime>());
            Assert.Equal(1, Time.timeScale);
            Assert.Equal("00:30", game.canvasGame.labelTime.text);
            Shoot(1);
            Assert.Equal(2, GameManager.levelStatistics.players[0].strokes);
            var music = GameObject.Find("BackgroundMusic").GetComponent<AudioSource>();
            Assert.Equal(1, music.volume);
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<CanvasOutOfTime>() != null, 60 * 30));
            // The second time out offers no video, and after one more second the background music
            // has gone silent.
            Assert.False(Object.FindObjectOfType<CanvasOutOfTime>().contentVideo.activeSelf);
            Engine.Run(1);
            Assert.Equal(0, music.volume);
        }
        Assert.True(Engine.RunUntil(() => Scene() == GameManager.SceneLevelFail, 60 * 8));
        Assert.Equal(1, Time.timeScale);
        // Both paths end on the fail scene with time running again and the lose screen showing
        // "00:40".
        Assert.Equal("00:40", Object.FindObjectOfType<CanvasLevelLose>().textTime.text);
        var saved = new GameData();
        saved.Load();
        // Total strokes saved are 2 with the extra time and 1 without it.
        Assert.Equal(watch ? 2 : 1, saved.levels[0].totalStrokes);
        Assert.Contains(Analytics.sent, e => e.Key == "LevelFailed");
    }

    [Fact]
    public void PauseAndHelpStopTheClockAndTheBallUntilClosed()
    {
        Play();
        BallController ball = Current();
        Input.PressButton("Jump");
        // Ten steps of charging put the meter mid-swing, so a frozen meter can be seen as an
        // unchanged power value.
        Engine.Step(10);
        foreach (bool pause in new[] { true, false })
        {
            // The first pass opens the pause popup and the second opens help with the H key; both
            // must freeze the meter and the clock.
            if (pause) { GameObject.Find("ButtonPause").GetComponent<PopupOpener>().OpenPopup(); }
            else { Input.PressKey(KeyCode.H); }
            Engine.Step();
            float power = ball.GetPower(), time = GameManager.levelStatistics.elapsedTime;
            Engine.Step(60);
            Assert.NotNull(Popup.activePopup);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(power, ball.GetPower());
            Assert.Equal(time, GameManager.levelStatistics.elapsedTime);
            if (pause) { Assert.Equal("Level0001", GameObject.Find("RestartButton").GetComponent<SceneTransition>().scene); }
            Popup.activePopup.Close();
            Engine.Step(10);
            Assert.Equal(1, Time.timeScale);
            Assert.NotEqual(power, ball.GetPower());
            Assert.True(GameManager.levelStatistics.elapsedTime > time);
        }
        var game = Object.FindObjectOfType<GameController>();
        GameObject.Find("ButtonPause").GetComponent<PopupOpener>().OpenPopup();
        Engine.Step();
        GameObject.Find("RestartButton").GetComponent<AnimatedButton>().Press();
        Engine.Step(2);
        // Restarting reloads Level0001 with a new GameController, normal time and no popup.
        Assert.NotSame(game, Object.FindObjectOfType<GameController>());
        Assert.Equal((1f, "Level0001"), (Time.timeScale, Scene()));
        Assert.Null(Popup.activePopup);
    }

    [Fact]
    public void BallOutOfBoundsRespawnsAtItsLastStopWithAFall()
    {
        Play();
        BallController ball = Shoot(3);
        Vector3 stop = ball.GetPosition();
        Shoot(3, false);
        Assert.True(Engine.RunUntil(() => ball.GetState() == BallState.Moving, 120));
        // A y of -10 counts as out of bounds; after one step the ball is back at its last stop.
        ball.transform.position = new Vector3(0, -10, 5);
        Engine.Step();
        Assert.True((ball.GetPosition() - stop).magnitude < 1e-4f);
        Assert.Equal(1, GameManager.levelStatistics.players[0].falls);
        // The lost shot still counts, so two shots give 2 strokes along with 1 fall.
        Assert.Equal(2, ball.GetStrokes());

        // A ball that stopped on one lift and fell from another respawns on the first, where it has
        // moved to since. The stand-in physics has no triggers, so the test sends the lifts' and
        // moves the first lift itself.
        Collider first = Lift(new Vector3(0, 0, 3)), second = Lift(new Vector3(3, 0, 0));
        Shoot(3, false);
        Assert.True(Engine.RunUntil(() => ball.GetState() == BallState.Moving, 120));
        Trigger(ball, "OnTriggerEnter", first);
        Engine.RunUntil(() => ball.GetState() >= BallState.TurnOpp, 1200);
        // The expected spot is the stop position moved forward by one, matching the lift's move
        // below.
        Vector3 spot = ball.GetPosition() + Vector3.forward;
        first.transform.position += Vector3.forward;
        Shoot(3, false);
        Assert.True(Engine.RunUntil(() => ball.GetState() == BallState.Moving, 120));
        Trigger(ball, "OnTriggerExit", first);
        Trigger(ball, "OnTriggerEnter", second);
        Trigger(ball, "OnTriggerExit", second);
        ball.transform.position = new Vector3(0, -10, 5);
        Engine.Step();
        Assert.True((ball.GetPosition() - spot).magnitude < 1e-4f);
    }

    private static Collider Lift(Vector3 position)
    {
        // The lift sits on the Moving layer, and its PlatformMover is disabled so that only the
        // test moves it.
        var lift = new GameObject("Lift") { layer = LayerMask.NameToLayer("Moving") };
        lift.transform.position = position;
        lift.AddComponent<PlatformMover>().enabled = false;
        return lift.AddComponent<SphereCollider>();
    }

    private static void Trigger(BallController ball, string message, Collider other) =>
        typeof(BallController).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ball, new object[] { other });

    [Fact]
    public void PowerMeterBouncesBetweenZeroAndOne()
    {
        Play();
        BallController ball = Current();
        Input.PressButton("Jump");
        var powers = new List<float>();
        var states = new List<BallState>();
        // The loop records each state change and every power value over 300 steps.
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            powers.Add(ball.GetPower());
            if (states.Count == 0 || states[states.Count - 1] != ball.GetState()) { states.Add(ball.GetState()); }
        }
        // The charge goes up, down and up again, and power tops out near 1 and bottoms out near 0.
        Assert.Equal(new[] { BallState.PoweringUp, BallState.PoweringDown, BallState.PoweringUp }, states.Take(3));
        Assert.InRange(powers.Max(), 0.99f, 1.01f);
        Assert.InRange(powers.Min(), -0.01f, 0.01f);
    }

    [Theory]
    [InlineData(3, 1, "Eagle", 2, AnnouncerType.Benjamin)]
    [InlineData(5, 1, "Condor", 0, AnnouncerType.Zira)]
    [InlineData(2, 12, "Bogey 5", 9, AnnouncerType.Benjamin)]
    public void AnnouncementsPickTheClampedWordAndClip(int par, int strokes, string word, int clip, AnnouncerType type)
    {
        GameController game = Scenes.Level();
        Engine.Step();
        game.canvasGame.Announce(par, strokes);
        // The label starts with the word, followed by a rich-text colour tag.
        Assert.StartsWith(word + " <color", game.canvasGame.labelAnnouncer.text);
        game.announcer.type = type;
        game.announcer.Announce(par, strokes);
        // Benjamin plays from maleSfx and Zira from femaleSfx.
        AudioClip[] clips = type == AnnouncerType.Benjamin ? game.announcer.maleSfx : game.announcer.femaleSfx;
        Assert.Same(clips[clip], game.announcer.GetComponent<AudioSource>().lastPlayed);
    }

    [Fact]
    public void WinScreenSendsTheLevelsAveragesAndTheLastLevelHasNoNext()
    {
        GameManager.Initialize();
        // Initialize yields 60 levels, so this selects index 59, the last level.
        PlayerPrefs.SetInt(PlayerPrefKeys.SelectedLevel, GameManager.gameData.levels.Count - 1);
        Scenes.Register();
        GameManager.levelStatistics.Reset(2);
        GameManager.levelStatistics.players[0].strokes = 3;
        GameManager.levelStatistics.players[1].strokes = 5;
        GameManager.levelStatistics.players[1].falls = 1;
        GameManager.levelStatistics.elapsedTime = 20;
        SceneManager.LoadScene(GameManager.SceneLevelComplete);
        Engine.Step();
        var data = (IDictionary<string, object>)Analytics.sent.Last(e => e.Key == "LevelCompleted").Value;
        // Analytics averages over the players: strokes (3 + 5) / 2 = 4, falls (0 + 1) / 2 = 0.5,
        // time 20 / 2 = 10.
        Assert.Equal(new object[] { 59, 4f, 0.5f, 10f }, new[] { data["level_id"], data["strokes"], data["falls"], data["time"] });
        // Space does not move past the last level, so the scene and selection stay at 59.
        Input.PressKey(KeyCode.Space);
        Engine.Step(2);
        Assert.Equal((GameManager.SceneLevelComplete, 59), (Scene(), PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel)));
    }
}
