using UnityEngine;
using UnityEngine.UI;

// Shell: the "Level editor" issue writes this.
public class UIEditorItem : MonoBehaviour
{
    public void Initialize(UIEditorCategory category, int index) { }
    public void UpdateUI(LevelEditorItem item) { }
    public void UpdateUI(LevelEditorItem item, bool isObject, bool selectable) { }
    public void Select() { }
    public bool IsSelectable() { return false; }
    public Toggle GetToggle() { return null; }
}
