// Stand-in for the UI kit's popup window: Open shows it, Close hides and destroys it.
using UnityEngine;

// In the global namespace, not Ricimi: the game also names it where Ricimi is not imported
// (CanvasCoins).
/// <summary>A popup window; only one is tracked as open at a time.</summary>
public class Popup : MonoBehaviour
{
    /// <summary>The popup currently open, or null when none is.</summary>
    public static Popup activePopup;

    static Popup()
    {
        Engine.reset += () => activePopup = null;
    }

    public void Open()
    {
        gameObject.SetActive(true);
        activePopup = this;
    }

    /// <summary>Destroys the popup's GameObject; OnDisable handlers run first, then OnDestroy clears activePopup.</summary>
    public void Close()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(activePopup, this))
        {
            activePopup = null;
        }
    }
}
