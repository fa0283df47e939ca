/*
 * While the help screen is shown, it pauses the GameController found by name, if there is one, and
 * resumes it with false when the screen hides.
 */
using UnityEngine;
using UnityEngine.UI;
public class CanvasHelp : MonoBehaviour {
    private void OnEnable() {
        GameController gameController = UIHelper.FindComponent<GameController>("GameController");
        if(gameController != null) {
            gameController.Pause();
        }
    }
    private void OnDisable() {
        GameController gameController = UIHelper.FindComponent<GameController>("GameController");
        if(gameController != null) {
            gameController.Resume(false);
        }
    }
}
