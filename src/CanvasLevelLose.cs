/*
 * Failure screen for the saved selected level. On Start it adds this attempt's statistics to the
 * level's totals, saves, shows the level number and time, and sends a LevelFailed analytics event.
 * Space or Return presses the repeat button.
 */
using System.Collections.Generic;
using Ricimi;
using UnityEngine;
using UnityEngine.UI;
public class CanvasLevelLose : CanvasLevel {
    public Text textLevel;
    public Text textTime;
    public AnimatedButton buttonRepeat;

    private SceneTransition sceneTransition;
    private void Awake() {
        sceneTransition = GetComponent<SceneTransition>();
        GameManager.Initialize();
    }
    private void Start() {
        int selectedLevelIndex = PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel, 0);
        SetLevel(GameManager.gameData.levels[selectedLevelIndex]);
    }
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
            buttonRepeat.Press();
        }
    }
    public override void SetLevel(LevelData levelData) {
        base.SetLevel(levelData);
        // The totals accumulate, so every call to SetLevel adds this attempt's strokes and falls
        // again.
        level.totalStrokes += GameManager.levelStatistics.GetTotalStrokes();
        level.totalFalls += GameManager.levelStatistics.GetTotalFalls();
        GameManager.gameData.Save();
        // For example, a time of 125 gives 2 minutes and 5 seconds, shown as "02:05".
        int minutes = Mathf.FloorToInt(level.time / 60f);
        int seconds = Mathf.FloorToInt(level.time % 60f);
        textLevel.text = string.Format("{0} {1}", SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.Level"), level.id + 1);
        textTime.text = string.Format("{0}:{1}", minutes.ToString("D2"), seconds.ToString("D2"));        
        Dictionary<string, object> parameters = new Dictionary<string, object> { { "level_id", level.id } };
        AnalyticsManager.SendCustomEvent("LevelFailed", parameters);
    }
    public void RestartLevel() {
        // Scene names use the 1-based id padded to four digits, so id 6 loads SceneLevel followed
        // by "0007".
        sceneTransition.scene = GameManager.SceneLevel + (level.id + 1).ToString("D4");
        sceneTransition.PerformTransition();
    }
}
