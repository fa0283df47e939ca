/*
 * Builds the level-complete screen from the level just played and pays the player for it. Start
 * reads the selected level index from PlayerPrefs and passes that level to SetLevel. SetLevel
 * takes the round's figures from GameManager.levelStatistics, updates the level's best and total
 * records, unlocks the next level, adds the coins and saves. It then fills in the stars and texts
 * and reports the result to analytics. The last three methods point the shared SceneTransition at
 * a target scene before triggering it, so each one selects the scene first.
 */
using Ricimi;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasLevelWin : CanvasLevel
{
    public Text textLevel;
    public Text textTime;
    public Text textPar;
    public Text textScore;
    public Text textReward;
    public Image[] imageStars;
    public Sprite starActive;
    public Sprite starDisabled;
    public GameObject buttonNext;
    public GameObject popupScoreboard;
    public GameObject popupVideo;

    /// <summary>
    /// Each earned star is worth this many coins, on top of the coins picked up during play.
    /// </summary>
    readonly int coinsPerStar = 5;

    AnimatedButton nextButton;
    SceneTransition sceneTransition;
    Color colorNormal;

    void Awake()
    {
        sceneTransition = GetComponent<SceneTransition>();
        nextButton = buttonNext.GetComponent<AnimatedButton>();
        // Keeps the score text's editor colour, so a zero or empty score can switch back to it
        // after a round that turned it green or red.
        colorNormal = textScore.color;

        GameManager.Initialize();
    }

    void Start()
    {
        BannerAdManager.ReportInterstititalAction();
        BannerAdManager.ShowInterstitialAd(false);

        /* Fetch last level info */
        int selectedLevel = PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel, 0);
        // A missing key falls back to index 0, the first level.
        SetLevel(GameManager.gameData.levels[selectedLevel]);

        // In bot games the ad offer is shown only when a video is ready. Otherwise the panel's x
        // anchor is set to 0, which moves it to the horizontal centre.
        if (GameManager.gameMode == GameMode.Bots)
        {
            if (VideoAdManager.IsAdAvailable())
            {
                popupVideo.SetActive(true);
            }
            else
            {
                var rectTransform = GetComponent<RectTransform>();
                rectTransform.anchoredPosition = new Vector2(0, rectTransform.anchoredPosition.y);
            }
        }
        else if (GameManager.gameMode == GameMode.Hotseat)
        {
            popupScoreboard.SetActive(true);
        }
    }

    void Update()
    {
        // Space or Return acts like a press on the Next button.
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
        {
            nextButton.Press();
        }
    }

    public override void SetLevel(LevelData levelData)
    {
        // The base call sets the level field that every later line reads.
        base.SetLevel(levelData);

        /* Check if the player finished the game */
        bool hasNextLevel = level.id < GameManager.gameData.levels.Count - 1;

        /* Get level stats */
        int strokes = GameManager.levelStatistics.GetBestStroke();
        // Stars come from the round's best stroke count, and coins add the per-star bonus to the
        // coins collected. For example, 3 stars and 7 collected coins give 5*3+7 = 22, shown as
        // "+22".
        int stars = level.GetStars(strokes);
        int coins = coinsPerStar * stars + GameManager.levelStatistics.GetTotalCoins();
        float time = GameManager.levelStatistics.elapsedTime;

        /* Update best score */
        if (level.bestStrokes == 0 || strokes < level.bestStrokes)
        {
            level.bestStrokes = strokes;
        }
        // Approximately compares the float with zero, because an exact equality test can miss
        // after rounding.
        if (Mathf.Approximately(level.bestTime, 0) || time < level.bestTime)
        {
            level.bestTime = time;
        }

        /* Update stats */
        int totalStrokes = GameManager.levelStatistics.GetTotalStrokes();
        int totalFalls = GameManager.levelStatistics.GetTotalFalls();

        // These are running totals over every play of the level, not best values.
        level.totalStrokes += totalStrokes;
        level.totalFalls += totalFalls;

        /* Unlock next level */
        if (hasNextLevel)
        {
            var nextLevel = GameManager.gameData.levels[level.id + 1];
            // The new flag is set only on the first unlock, so replaying a level does not mark a
            // level already open as new again.
            if (nextLevel.isUnlocked == false)
            {
                nextLevel.isNew = true;
                nextLevel.isUnlocked = true;
            }
        }

        /* Pay the player */
        GameManager.gameData.coins += coins;
        // One save stores the coins, the records and the unlock together.
        GameManager.gameData.Save();

        for (int i = 0; i < imageStars.Length; i++)
        {
            // Stars below the earned count use the active sprite, so 2 stars on three images shows
            // two lit and one dimmed.
            imageStars[i].sprite = i < stars ? starActive : starDisabled;
        }

        // Level ids start at 0, so the number shown is id + 1.
        textLevel.text = string.Format("{0} {1}", LanguageManager.Instance.GetTextValue("Shared.Level"), level.id + 1);
        textPar.text = level.par.ToString();
        // The "+#;-#;0" format puts a plus sign before positive values, a minus before negative
        // ones, and prints zero as plain "0".
        textReward.text = coins.ToString("+#;-#;0");

        // Splits the seconds into minutes and whole seconds. For example, 125.7 becomes 2 and 5,
        // shown as "02:05".
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);
        textTime.text = string.Format("{0}:{1}", minutes.ToString("D2"), seconds.ToString("D2"));

        if (level.bestStrokes <= 0)
        {
            textScore.text = "-";
            textScore.color = colorNormal;
        }
        else
        {
            // A negative score, below par, is shown in green and a positive one in red.
            int score = level.GetScore(strokes);
            textScore.text = score.ToString("+#;-#;0");

            if (score < 0)
            {
                textScore.color = Color.green;
            }
            else if (score > 0)
            {
                textScore.color = Color.red;
            }
            else
            {
                textScore.color = colorNormal;
            }
        }

        // The last level has no Next button.
        buttonNext.SetActive(hasNextLevel);

        // Strokes, falls and time are divided by the player count, so in multiplayer modes
        // analytics gets per-player averages.
        var afterGameEventData = new Dictionary<string, object>()
        {
            { "level_id", level.id },
            { "strokes", totalStrokes / (float)GameManager.levelStatistics.players.Length },
            { "falls", totalFalls / (float)GameManager.levelStatistics.players.Length },
            { "time", time / GameManager.levelStatistics.players.Length }
        };
        AnalyticsManager.SendCustomEvent("LevelCompleted", afterGameEventData);
    }

    public void SelectLevel()
    {
        sceneTransition.scene = GameManager.SceneMenuHome;
        sceneTransition.PerformTransition();
    }

    public void RestartLevel()
    {
        // Scene names end in a four-digit, one-based level number, so id 4 reloads the scene
        // ending in "0005".
        sceneTransition.scene = GameManager.SceneLevel + (level.id + 1).ToString("D4");
        sceneTransition.PerformTransition();
    }

    public void NextLevel()
    {
        // Storing id + 1 makes the next win screen read the level that is about to load.
        PlayerPrefs.SetInt(PlayerPrefKeys.SelectedLevel, level.id + 1);
        PlayerPrefs.Save();

        // The +2 is the one-based number of the following level: id 4 loads the scene ending in
        // "0006".
        sceneTransition.scene = GameManager.SceneLevel + (level.id + 2).ToString("D4");
        sceneTransition.PerformTransition();
    }
}
