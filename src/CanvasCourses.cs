/*
 * Drives a course-selection screen that pages through the game's levels in groups of
 * levelsPerCourse. Start works out the current course from the saved selected level. ScrollLeft
 * and ScrollRight, also bound to the arrow keys, move it within 0..maxCourses. Each move calls
 * UpdateLevels, which refreshes every level widget, the star total, the page label and both arrow
 * buttons. Update also runs UpdateLevels once after a popup closes, so changes made inside the
 * popup show on the page.
 */
using UnityEngine;
using UnityEngine.UI;
using Ricimi;
public class CanvasCourses : MonoBehaviour {
    public int levelsPerCourse = 10;

    public GameObject buttonPrev;
    public GameObject buttonNext;
    public Text textCourses;    
    public Text textStars;
    public SceneTransition sceneTransition;
    public UILevel[] levels;
    
    private AnimatedButton animatedButtonPrev;
    private AnimatedButton animatedButtonNext;
    private AudioSource audioSource;

    private int selectedCourse;
    private int maxCourses;
    private bool popupOpen;
    private readonly string separator = "/";
    private void Awake() {
        GameManager.Initialize();
        animatedButtonPrev = buttonPrev.GetComponent<AnimatedButton>();
        animatedButtonNext = buttonNext.GetComponent<AnimatedButton>();
        audioSource = GetComponent<AudioSource>();
        // The back transition is pointed at the scene SceneSelector holds as prevScene.
        sceneTransition.scene = SceneSelector.prevScene;
    }
    private void Start() {
        int selectedLevelIndex = PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel);
        // Integer division picks the page that holds the saved level. With 10 levels per course,
        // level index 23 gives course 2.
        selectedCourse = selectedLevelIndex / levelsPerCourse;
        // This is the index of the last course. For example, 30 levels / 10 = 3, minus 1 gives 2,
        // so courses 0 to 2 can be reached and the label reads "n/3".
        maxCourses = (GameManager.gameData.levels.Count / levelsPerCourse) - 1;
        UpdateLevels();
    }
    private void Update() {

        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            ScrollLeft();
        } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            ScrollRight();
        }
        // popupOpen records that a popup has been seen. The refresh below then runs only on the
        // frame the popup disappears, not on every frame.
        if(Popup.activePopup != null && popupOpen == false) {
            popupOpen = true;
        } else if(Popup.activePopup == null && popupOpen == true) {
            UpdateLevels();
            popupOpen = false;
        }
    }
    public void ScrollLeft() {
        if(CanScrollLeft() == false) {
            return;
        }
        --selectedCourse;
        UpdateLevels();
        // The sound plays only when the course really changed; a blocked scroll has already
        // returned without sound.
        audioSource.Play();
    }
    public void ScrollRight() {
        if (CanScrollRight() == false) {
            return;
        }
        ++selectedCourse;
        UpdateLevels();
        audioSource.Play();
    }

    private void UpdateLevels() {
        int sum = 0;
        for (int i = 0; i < levels.Length; i++) {
            // This is the absolute level index for slot i. Course 2, slot 4, with 10 per course
            // gives 24. The loop is bounded by the number of widgets, not by levelsPerCourse.
            int j = (selectedCourse * levelsPerCourse) + i;
            LevelData levelData = GameManager.gameData.levels[j];
            // Stars earned for each level's best stroke count are added up for the course total in
            // textStars.
            sum += levelData.GetStars(levelData.bestStrokes);
            levels[i].UpdateState(levelData);
        }
        UpdateLeftButton();
        UpdateRightButton();
        // The label is 1-based: course index 0 with maxCourses 2 reads "1/3".
        textCourses.text = (selectedCourse + 1) + separator + (maxCourses + 1);
        textStars.text = sum.ToString();
    }
    private bool CanScrollLeft() {
        return selectedCourse > 0;
    }
    private bool CanScrollRight() {
        return selectedCourse < maxCourses;
    }
    private void UpdateLeftButton() {
        bool canScrollLeft = CanScrollLeft();
        // The button changes only when its interactable flag disagrees with what scrolling allows,
        // so the alpha changes are not reapplied on every refresh.
        if (animatedButtonPrev.interactable != false && canScrollLeft == false) {
            DisablePrevButton();
        } else if (animatedButtonPrev.interactable != true && canScrollLeft == true) {
            EnablePrevButton();
        }
    }
    private void UpdateRightButton() {
        bool canScrollRight = CanScrollRight();
        if (animatedButtonNext.interactable != false && canScrollRight == false) {
            DisableNextButton();
        } else if(animatedButtonNext.interactable != true && canScrollRight == true) {
            EnableNextButton();
        }
    }
    private void EnablePrevButton() {
        // The first two Image components found under the button are used as its two layers.
        // Enabling makes both fully opaque.
        Image icon1 = buttonPrev.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        iconColor1.a = 1;
        icon1.color = iconColor1;
        Image icon0 = buttonPrev.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 1;
        icon0.color = iconColor0;
        animatedButtonPrev.interactable = true;
    }
    private void DisablePrevButton() {
        Image icon1 = buttonPrev.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        // For the disabled look, the index 1 image is dimmed to alpha 40/255 and the index 0 image
        // is hidden with alpha 0. The Next button methods do the same to buttonNext.
        iconColor1.a = 40f / 255f;
        icon1.color = iconColor1;
        Image icon0 = buttonPrev.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 0;
        icon0.color = iconColor0;
        animatedButtonPrev.interactable = false;
    }
    private void EnableNextButton() {
        Image icon1 = buttonNext.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        iconColor1.a = 1;
        icon1.color = iconColor1;
        Image icon0 = buttonNext.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 1;
        icon0.color = iconColor0;
        animatedButtonNext.interactable = true;
    }
    private void DisableNextButton() {
        Image icon1 = buttonNext.GetComponentsInChildren<Image>()[1];
        Color iconColor1 = icon1.color;
        iconColor1.a = 40f / 255f;
        icon1.color = iconColor1;
        Image icon0 = buttonNext.GetComponentsInChildren<Image>()[0];
        Color iconColor0 = icon0.color;
        iconColor0.a = 0;
        icon0.color = iconColor0;
        animatedButtonNext.interactable = false;
    }
}
