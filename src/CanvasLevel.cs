/*
 * Base for level panels: SetLevel stores the LevelData that subclasses display.
 */
using Ricimi;
using UnityEngine;
using UnityEngine.UI;
public class CanvasLevel : MonoBehaviour {
    protected LevelData level;
    public virtual void SetLevel(LevelData levelData) {
        this.level = levelData;
    }
}
