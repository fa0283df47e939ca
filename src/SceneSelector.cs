/*
 * Select records its scene in prevScene, which CanvasBuddies later returns to.
 */
using UnityEngine;

public class SceneSelector : MonoBehaviour
{
    public string scene;

    public static string prevScene = GameManager.SceneMenuHome;
    
    public void Select()
    {
        prevScene = scene;
    }
}
