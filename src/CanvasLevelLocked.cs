/*
 * Panel for a locked level that shows its unlock price. Unlock spends coins to unlock the stored
 * level and saves the game data, or opens this object's popup when there are too few coins.
 */
using Ricimi;
using UnityEngine;
using UnityEngine.UI;
public class CanvasLevelLocked : CanvasLevel {
    public Text textPrice;
    public int unlockPrice = 25;

    private PopupOpener popupOpener;
    private void Awake() {
        popupOpener = GetComponent<PopupOpener>();
    }
    private void Start() {
        textPrice.text = unlockPrice.ToString();
    }
    public void Unlock() {
        if (GameManager.gameData.coins >= unlockPrice) {
            level.isNew = true;
            level.isUnlocked = true;
            GameManager.gameData.coins -= unlockPrice;
            GameManager.gameData.Save();
        } else {
            popupOpener.OpenPopup();
        }
    }
}
