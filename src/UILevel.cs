using Ricimi;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level button: shows the level's number, its stars and state, and on click opens the locked or
/// unlocked popup for that level.
/// </summary>
public class UILevel : MonoBehaviour
{
    public Text textLevel;
    public GameObject[] stars;
    public GameObject imageLocked;
    public GameObject imageNew;
    public PopupOpener popupLocked;
    public PopupOpener popupUnlocked;

    private LevelData level;

    #region Public
    public void UpdateState(LevelData levelData)
    {
        level = levelData;
        LevelState state = level.GetState();
        textLevel.text = (level.id + 1).ToString();
        imageLocked.SetActive(state == LevelState.Locked);
        imageNew.SetActive(state == LevelState.New);

        int count = level.GetStars(level.bestStrokes);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < count);
        }
    }

    /// <summary>
    /// The button's click: the popup gets the level once open, since its texts are set from it.
    /// </summary>
    public void Open()
    {
        PopupOpener opener = level.GetState() == LevelState.Locked ? popupLocked : popupUnlocked;
        opener.OpenPopup();
        opener.GetPopup().GetComponent<CanvasLevel>().SetLevel(level);
    }
    #endregion
}
