/*
 * Pauses the game and shows a banner ad while this panel is enabled, and points the restart button
 * at the active scene; disabling hides the ad and resumes, passing whether StartSceneTransition
 * ran first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasPause : MonoBehaviour {
  private bool sceneTransition;

  private void OnEnable () {
    BannerAdManager.ShowBannerAd ();

    GameController gameController = UIHelper.FindComponent<GameController> ("GameController");
    if (gameController != null) {
      gameController.Pause ();
    }

    Ricimi.SceneTransition restartSceneTransition = UIHelper.FindComponent<Ricimi.SceneTransition> ("RestartButton");
    if (restartSceneTransition != null) {
      restartSceneTransition.scene = SceneManager.GetActiveScene ().name;
    }
  }

  private void OnDisable () {
    BannerAdManager.HideBannerAd ();

    GameController gameController = UIHelper.FindComponent<GameController> ("GameController");
    if (gameController != null) {
      gameController.Resume (sceneTransition);
    }

    // Reset after Resume reads it, so a later plain close passes false.
    if (sceneTransition) {
      sceneTransition = false;
    }
  }

  /// <summary>
  /// Call before the panel is disabled so Resume receives true.
  /// </summary>
  public void StartSceneTransition () {
    sceneTransition = true;
  }
}
