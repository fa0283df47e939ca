using UnityEngine;

// Shell: the "Play a level" issue writes this.
public class GameController : MonoBehaviour
{
    public void Pause() { }
    public void Resume(bool sceneTransition) { }
    public void AddTime(float seconds) { }
}
