using UnityEngine;

// Shell: the "Menus" issue writes this.
public class UILevel : MonoBehaviour
{
    public void UpdateState(LevelData levelData) { }
}
