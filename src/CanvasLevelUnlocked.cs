/*
 * Details panel for an unlocked level. SetLevel fills in the par, time, totals, best score, best
 * time and earned stars from the stored LevelData. StartGame records the level as selected and
 * then moves to its scene.
 */
using Ricimi;
using UnityEngine;
using UnityEngine.UI;
public class CanvasLevelUnlocked : CanvasLevel {
    public Text textTitle;
    public Text textPar;
    public Text textTime;
    public Text textBestScore;
    public Text textBestTime;
    public Text textStrokes;
    public Text textFalls;
    public GameObject[] stars;

    private SceneTransition sceneTransition;
    private Color colorNormal;
    private void Awake() {
        sceneTransition = GetComponent<SceneTransition>();
        // The label's color is captured before SetLevel changes it, so a par result or a missing
        // score can restore the original color.
        colorNormal = textBestScore.color;
    }
    public override void SetLevel(LevelData levelData) {
        base.SetLevel(levelData);
        textTitle.text = string.Format("{0} {1}", SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.Level"), level.id + 1);
        textPar.text = level.par.ToString();
        textStrokes.text = level.totalStrokes.ToString();
        textFalls.text = level.totalFalls.ToString();

        int minutes = Mathf.FloorToInt(level.time / 60);
        int seconds = Mathf.FloorToInt(level.time % 60);
        textTime.text = string.Format("{0}:{1}", minutes.ToString("D2"), seconds.ToString("D2"));

        // A best stroke count of zero or less means there is no recorded result, shown as "-".
        if(level.bestStrokes <= 0) {
            textBestScore.text = "-";
            textBestScore.color = colorNormal;
        } else {
            int score = level.GetScore(level.bestStrokes);
            // The value from GetScore is shown with a sign: "-1" in green, "+2" in red, and "0" in
            // the normal color.
            textBestScore.text = score.ToString("+#;-#;0");
            if (score < 0) {
                textBestScore.color = Color.green;
            } else if (score > 0) {
                textBestScore.color = Color.red;
            } else {
                textBestScore.color = colorNormal;
            }
        }
        if(level.bestTime > 0) {
            minutes = Mathf.FloorToInt(level.bestTime / 60);
            seconds = Mathf.FloorToInt(level.bestTime % 60);
            textBestTime.text = string.Format("{0}:{1}", minutes.ToString("D2"), seconds.ToString("D2"));
        } else {
            textBestTime.text = "-";
        }

        int stars = level.GetStars(level.bestStrokes);
        // There are three star objects, and the first `stars` of them are shown; 2 stars turns on
        // indices 0 and 1.
        for(int i = 0; i < 3; i++) {
            this.stars[i].SetActive(i < stars);
        }
    }

    public void StartGame() {
        // The selected-level pref is saved before the transition, so code that reads
        // PlayerPrefKeys.SelectedLevel in the next scene finds this level.
        PlayerPrefs.SetInt(PlayerPrefKeys.SelectedLevel, level.id);
        PlayerPrefs.Save();
        sceneTransition.scene = GameManager.SceneLevel + (level.id + 1).ToString("D4");
        sceneTransition.PerformTransition();
    }
}
