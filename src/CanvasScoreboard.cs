/*
 * Fills the hotseat scoreboard with one row per player in the last level. Rows beyond the player
 * count are hidden. Each score is the player's strokes against par, and each badge comes from the
 * player's place in GetOrderedPlayers.
 */
using Ricimi;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasScoreboard : MonoBehaviour
{
    public Sprite[] spriteBadges;

    public Image[] imageBadges;
    public Text[] textNames;
    public Text[] textScores;

    void Start()
    {
        /* Fetch last level info */
        int selectedLevel = PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel, 0);
        var level = GameManager.gameData.levels[selectedLevel];

        // Rows are filled in player order, not in ranking order.
        int playerCount = GameManager.levelStatistics.players.Length;

        var playerRanking = GameManager.levelStatistics.GetOrderedPlayers();

        for (int i = 0; i < imageBadges.Length; i++)
        {
            bool isActive = i < playerCount;

            var imageBadge = imageBadges[i];
            var textName = textNames[i];
            var textScore = textScores[i];

            imageBadge.gameObject.SetActive(isActive);
            textName.gameObject.SetActive(isActive);
            textScore.gameObject.SetActive(isActive);

            if (isActive)
            {
                var player = GameManager.levelStatistics.players[i];

                int score = level.GetScore(player.strokes);
                // Negative scores are under par and shown in green, positive ones in red.
                textScore.text = score.ToString("+#;-#;0");

                if (score < 0)
                {
                    textScore.color = Color.green;
                }
                else if (score > 0)
                {
                    textScore.color = Color.red;
                }

                // The badge index is the player's position in the ranking. A player not found in
                // the ranking, or ranked past the last sprite, gets no badge.
                int ranking = playerRanking.IndexOf(player);
                if (ranking >= 0 && ranking < spriteBadges.Length)
                {
                    imageBadge.sprite = spriteBadges[ranking];
                }
                else
                {
                    imageBadge.gameObject.SetActive(false);
                }
            }
        }
    }
}
