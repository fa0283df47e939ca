/*
 * Drives a character picker. The saved buddy index and skin are loaded from PlayerPrefs and the
 * matching PlayerCustomizer under the selector is shown. Arrow keys or the prev/next buttons step
 * the index, keeping the counter, name, lock state and button looks in step. A locked buddy can be
 * bought with GameManager.gameData coins, and when there are too few coins a popup opens instead.
 * Select saves the choice and moves to the scene SceneSelector last recorded, and while any popup
 * is open every buddy is hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Ricimi;

public class CanvasBuddies : MonoBehaviour
{
    public CharacterSelectionController characterSelector;
    public GameObject buttonPrev;
    public GameObject buttonNext;
    public GameObject buttonBuy;
    public GameObject buttonSelect;
    public GameObject imageLocked;
    public Text textName;
    public Text textCounter;
    public Text textPrice;
    public PopupOpener popupOpener;
    public SceneTransition sceneTransition;
    /// <summary>
    /// Coin cost for every locked buddy; Unlock compares it with gameData.coins and Start shows it
    /// as the price label.
    /// </summary>
    public int buddyPrice = 100; 
    private AudioSource audioSource;
    private AnimatedButton animatedButtonPrev;
    private AnimatedButton animatedButtonNext;
    /// <summary>
    /// Found once in Awake in hierarchy order; its indices are the buddy indices stored in
    /// PlayerPrefs and unlockedBuddies.
    /// </summary>
    private PlayerCustomizer[] buddies;
    private int selectedBuddy;
    private int selectedSkin;
    /// <summary>
    /// Tracks whether buddies were hidden for a popup, so Update starts one visibility coroutine
    /// per popup open or close rather than one per frame.
    /// </summary>
    private bool buddiesHidden;

    void Awake()
    {
        // Initialize runs first because UpdateBuddy below reads GameManager.gameData.
        GameManager.Initialize();

        audioSource = GetComponent<AudioSource>();
        animatedButtonPrev = buttonPrev.GetComponent<AnimatedButton>();
        animatedButtonNext = buttonNext.GetComponent<AnimatedButton>();
        buddies = characterSelector.GetComponentsInChildren<PlayerCustomizer>();
        sceneTransition.scene = SceneSelector.prevScene;

        // A saved index at or beyond buddies.Length would make GetCurrentBuddy throw, so the
        // stored value must fit the current set of buddies.
        selectedBuddy = PlayerPrefs.GetInt(BuddySelector.keyBuddy, 0);
        characterSelector.SetSelectedObject(selectedBuddy);

        selectedSkin = PlayerPrefs.GetInt(BuddySelector.keySkin, 0);
        // SelectSkin needs buddies and selectedBuddy set first, since it indexes buddies with
        // selectedBuddy.
        SelectSkin(selectedSkin);

        UpdateBuddy();
    }

    void Start()
    {
        textPrice.text = buddyPrice.ToString();

        UpdateCounter();
        UpdateLeftButton();
        UpdateRightButton();

        AnimateBuddy();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ScrollLeft();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            ScrollRight();
        }

        // Hiding waits one frame's duration, while showing again waits 0.25 seconds after the
        // popup clears.
        if (Popup.activePopup != null && !buddiesHidden)
        {
            StartCoroutine(ChangeBuddiesVisibility(false, Time.deltaTime));
            buddiesHidden = true;
        }
        else if (Popup.activePopup == null && buddiesHidden)
        {
            StartCoroutine(ChangeBuddiesVisibility(true, 0.25f));
            buddiesHidden = false;
        }
    }

    public void SelectSkin(int index)
    {
        selectedSkin = index;

        PlayerCustomizer buddy = GetCurrentBuddy();
        buddy.ChangeSkin(selectedSkin);
    }

    public void AnimateBuddy()
    {
        GetCurrentBuddy().GetAnimator().SetTrigger("LookAround");
    }

    public void ScrollLeft()
    {
        if (!CanScrollLeft())
        {
            return;
        }

        // The index moves before the UI refresh so the counter, name and button states reflect the
        // new buddy; the skin resets to 0 for it.
        selectedBuddy--;
        SelectSkin(0);
        UpdateCounter();
        UpdateBuddy();
        UpdateLeftButton();
        UpdateRightButton();

        // The selector's view scrolls only after the state change, and CanScrollLeft checked both
        // the selector and the index, which keeps the two in step.
        characterSelector.ScrollLeft();
        audioSource.Play();
    }

    public void ScrollRight()
    {
        if (!CanScrollRight())
        {
            return;
        }

        selectedBuddy++;
        SelectSkin(0);
        UpdateCounter();
        UpdateBuddy();
        UpdateLeftButton();
        UpdateRightButton();

        characterSelector.ScrollRight();
        audioSource.Play();
    }

    public void Unlock()
    {
        int goldCoins = GameManager.gameData.coins;

        // Equal coins are enough: 100 coins with the default price of 100 buys the buddy and
        // leaves 0.
        if (goldCoins >= buddyPrice)
        {
            GameData gameData = GameManager.gameData;
            gameData.coins -= buddyPrice;
            gameData.unlockedBuddies.Add(selectedBuddy);

            // Saving before UpdateBuddy persists the spent coins and the unlock; UpdateBuddy then
            // swaps the buy button for the select button.
            gameData.Save();

            UpdateBuddy();
        }
        else
        {
            popupOpener.OpenPopup();
        }
    }

    public void Select()
    {
        // The stored index and skin are what Awake reads back the next time this screen opens.
        PlayerPrefs.SetInt(BuddySelector.keyBuddy, selectedBuddy);
        PlayerPrefs.SetInt(BuddySelector.keySkin, selectedSkin);
        PlayerPrefs.Save();

        sceneTransition.PerformTransition();
    }

    private IEnumerator ChangeBuddiesVisibility(bool visibility, float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < buddies.Length; ++i)
        {
            buddies[i].ChangeVisibility(visibility);
        }
    }

    private PlayerCustomizer GetCurrentBuddy()
    {
        // No range check here: callers keep selectedBuddy between 0 and buddies.Length - 1 through
        // CanScrollLeft and CanScrollRight.
        return buddies[selectedBuddy];
    }

    private bool IsCurrentBuddyUnlocked()
    {
        return GameManager.gameData.unlockedBuddies.Contains(selectedBuddy);
    }

    private bool CanScrollLeft()
    {
        return characterSelector.CanScrollLeft() && selectedBuddy > 0;
    }

    private bool CanScrollRight()
    {
        return characterSelector.CanScrollRight() && selectedBuddy < buddies.Length - 1;
    }

    private void UpdateCounter()
    {
        // Shows a one-based position, e.g. index 0 of 6 buddies reads 1/6.
        textCounter.text = string.Format("{0}/{1}", 
            selectedBuddy + 1,
            buddies.Length);
    }

    private void UpdateBuddy()
    {
        bool unlocked = IsCurrentBuddyUnlocked();
        buttonBuy.SetActive(!unlocked);
        buttonSelect.SetActive(unlocked);
        imageLocked.SetActive(!unlocked);
        textName.text = GetCurrentBuddy().displayName;
    }

    private void UpdateLeftButton()
    {
        bool canScrollLeft = CanScrollLeft();
        // The looks change only when interactable differs from what scrolling allows, so repeated
        // calls leave the images untouched.
        if (animatedButtonPrev.interactable && !canScrollLeft)
        {
            DisablePrevButton();
        }
        else if (!animatedButtonPrev.interactable && canScrollLeft)
        {
            EnablePrevButton();
        }
    }

    private void UpdateRightButton()
    {
        bool canScrollRight = CanScrollRight();
        if (animatedButtonNext.interactable && !canScrollRight)
        {
            DisableNextButton();
        }
        else if (!animatedButtonNext.interactable && canScrollRight)
        {
            EnableNextButton();
        }
    }

    private void EnablePrevButton()
    {
        // Index 0 is the first Image GetComponentsInChildren finds, the button's own if it has
        // one; both images need full alpha to look enabled.
        Image icon1 = buttonPrev.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        iconColor1.a = 1.0f;
        icon1.color = iconColor1;

        Image icon0 = buttonPrev.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 1.0f;
        icon0.color = iconColor0;

        animatedButtonPrev.interactable = true;
    }

    private void DisablePrevButton()
    {
        Image icon1 = buttonPrev.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        // Disabled look: the second Image fades to alpha 40/255 (about 0.16) and the first becomes
        // fully transparent.
        iconColor1.a = 40f / 255;
        icon1.color = iconColor1;

        Image icon0 = buttonPrev.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 0f;
        icon0.color = iconColor0;

        animatedButtonPrev.interactable = false;
    }

    private void EnableNextButton()
    {
        Image icon1 = buttonNext.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        iconColor1.a = 1.0f;
        icon1.color = iconColor1;

        Image icon0 = buttonNext.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 1.0f;
        icon0.color = iconColor0;

        animatedButtonNext.interactable = true;
    }

    private void DisableNextButton()
    {
        Image icon1 = buttonNext.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        iconColor1.a = 40f / 255;
        icon1.color = iconColor1;

        Image icon0 = buttonNext.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 0f;
        icon0.color = iconColor0;

        animatedButtonNext.interactable = false;
    }
}
