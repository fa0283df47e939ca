using UnityEngine;

// Shell: the "Menus" issue writes this.
public class CharacterSelectionController : MonoBehaviour
{
    public void SetSelectedObject(int index) { }
    public void ScrollLeft() { }
    public void ScrollRight() { }
    public bool CanScrollLeft() { return true; }
    public bool CanScrollRight() { return true; }
}
