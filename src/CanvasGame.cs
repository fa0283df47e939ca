/*
 * Runs the in-game HUD for one player's ball. Start announces the saved level's number and par.
 * Initialize and SetPlayer supply the hole, the par and the active BallController. Until SetPlayer
 * runs, Update handles only the help keys and the zoom buttons. Once a ball is set, Update
 * recolors the stroke count against par, fades the shot controls in while the ball is being aimed
 * or powered, passes the on-screen horizontal axis to the ball and fills the power bar.
 * Announcements, the countdown label and the out-of-time popup are public entry points.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ricimi;
public class CanvasGame : MonoBehaviour {
    public KeyCode keyHelp1 = KeyCode.H;
    public KeyCode keyHelp2 = KeyCode.F1;

    public AudioClip sfxAlarm;
    public AudioClip sfxMessage;
    public PopupOpener popupOpener;
    public Fader faderControls;
    public Fader faderAnnouncer;
    public AnimatedButton buttonZoomIn;
    public AnimatedButton buttonZoomOut;
    public Image imagePower;
    public Image imageLastPower;
    public Image imageFire;
    public Image imageLeft;
    public Image imageRight;
    public Text labelHole;
    public Text labelPar;
    public Text labelStrokes;
    public Text labelAnnouncer;
    public Text labelTime;
    public VirtualAxis axisHorizontal;
    public PopupOpener helpOpener;

    public Sprite[] powerBarSprites;
    public Sprite[] fireButtonSprites;

    /// <summary>
    /// The entries run from four under par to five over. Announce indexes this array with 4 plus
    /// the strokes over par.
    /// </summary>
    public string[] announcerTexts = new string[] { "Condor", "Albatross", "Eagle", "Birdie", "Par", "Bogey", "Double Bogey", "Triple Bogey", "Quadruple Bogey", "Bogey 5" };

    private BallController ballController;
    private CameraController cameraController;
    private Outline outlineTime;
    private AudioSource audioSource;
    private PopupOpener popupOutOfTime;

    private float lastPower;
    private int lastStrokes;
    private int par;

    private readonly string formatColor = "<color=\"{0}\">{1}</color>";

    private void Awake() {
        // The camera controller is on the main camera's parent object, not on the camera itself.
        cameraController = Camera.main.transform.parent.GetComponent<CameraController>();
        audioSource = GetComponent<AudioSource>();
        popupOutOfTime = GetComponent<PopupOpener>();
        outlineTime = labelTime.GetComponent<Outline>();
    }
    private void Start() {
        int levelIndex = PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel);
        LevelData levelData = GameManager.gameData.levels[levelIndex];
        // The level number is shown 1-based. Colons are removed from the whole formatted message,
        // including the localized words.
        string message = string.Format("<color=#FD7A9FFF>{0} {1}</color> | <color=#1FB6C5FF>{2} {3}</color>", SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.Level"), levelData.id + 1, SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.Par"), levelData.par).Replace(":", string.Empty);
        Announce(message, 3f);
    }
    private void Update() {
        if(Input.GetKeyDown(keyHelp1) || Input.GetKeyDown(keyHelp2)) {
            // Help opens only when no other popup is showing.
            if(Popup.activePopup == null) {
                helpOpener.OpenPopup();
            }
        }

        bool state = cameraController.CanZoomIn();
        if(buttonZoomIn.interactable != state) {
            buttonZoomIn.interactable = state;
        }
        state = cameraController.CanZoomOut();
        if(buttonZoomOut.interactable != state) {
            buttonZoomOut.interactable = state;
        }

        if (ballController == null) {
            return;
        }
        int strokes = ballController.GetStrokes();
        if(lastStrokes != strokes) {
            labelStrokes.text = string.Format(formatColor, CalculateColor(par, strokes), strokes);
            lastStrokes = strokes;
        }
        BallState ballState = ballController.GetState();
        // The ball counts as under player control only while it is turning or powering up or down.
        // This flag drives both the controls fade and the input forwarding below.
        bool ballControlState = ballState == BallState.TurnSelf || ballState == BallState.PoweringUp || ballState == BallState.PoweringDown;
        if(ballControlState == true && faderControls.CanFadeIn() == true) {
            faderControls.FadeIn();
        } else if(ballControlState == false && faderControls.CanFadeOut() == true) {
            faderControls.FadeOut();
        }
        if(ballControlState == true) {
            ballController.SetHorizontal(axisHorizontal.GetInput());
            float power = ballController.GetPower();
            // fillAmount is written only when the power changed. The power value is used directly
            // as the fill.
            if(lastPower != power) {
                imagePower.fillAmount = power;
                lastPower = power;
            }
        }
    }

    public void Initialize(int hole, int par) {
        this.par = par;
        // Hole numbers of 0 or below are displayed as "-".
        labelHole.text = hole > 0 ? hole.ToString(): "-";
        labelPar.text = par.ToString();
        labelStrokes.text = string.Format(formatColor, CalculateColor(par, 0), 0);
    }
    public void SetPlayer(BallController ballController) {
        this.ballController = ballController;
        // The ball's id indexes the per-player sprite arrays, so each array needs an entry for
        // every id in use.
        imagePower.sprite = powerBarSprites[ballController.GetId()];
        imageFire.sprite = fireButtonSprites[ballController.GetId()];
        imageLeft.color = ballController.GetColor();
        imageRight.color = ballController.GetColor();
    }
    public void UpdateLastPower() {
        Color lastPowerColor = ballController.GetColor();
        // The last shot's power is drawn as a faint bar in the ball's color at 25% alpha.
        lastPowerColor.a = 0.25f;
        imageLastPower.color = lastPowerColor;
        imageLastPower.fillAmount = ballController.GetLastPower();
    }

    public void OnFireClick() {
        ballController.SetFire(true);
    }
    public void OnZoomInClick() {
        cameraController.ZoomIn();
    }
    public void OnZoomOutClick() {
        cameraController.ZoomOut();
    }
    public void Announce(int par, int strokes) {
        int strokesOverPar = strokes - par;
        // Worked examples: par 4 and 3 strokes gives -1, index 3, "Birdie". Par 4 and 4 strokes
        // gives index 4, "Par". Results outside the table are clamped, so 6 or more over shows the
        // last entry and 4 or more under shows "Condor".
        int index = Mathf.Clamp(4 + strokesOverPar, 0, announcerTexts.Length - 1);
        // The difference gets a sign from "+#;-#;0" ("+2", "-1", "0") and is wrapped in a color
        // tag after the announcer word, giving for example "Bogey" followed by a red "+1".
        string message = string.Format("{2} " + formatColor, CalculateColor(par, strokes), strokesOverPar.ToString("+#;-#;0"), announcerTexts[index]);
        Announce(message, 2f);
    }
    public void Announce(string message, float delay) {
        StartCoroutine(RunAnnouncement(message, delay));
    }
    public void UpdateTime(int minutes, int seconds) {
        // D2 pads each part to two digits, so 1 minute 5 seconds shows "01:05".
        labelTime.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");       
        // In the last five seconds, every call plays the alarm. Only the call at exactly five
        // seconds starts the pulsing tweens.
        if(minutes == 0 && seconds <= 5) {
            PlaySfx(sfxAlarm);
            if(seconds == 5) {
                // Three LeanTween tweens run in parallel, each 0.5 s long and ping-ponging five
                // times: the text shifts toward red, the outline toward white, and the label
                // scales up to 1.1.
                LeanTween.value(labelTime.gameObject, labelTime.color, Color.red, 0.5f).setLoopPingPong(5).setEase(LeanTweenType.easeInOutCubic).setOnUpdate((Color color) => {
                    labelTime.color = color;
                });
                LeanTween.value(outlineTime.gameObject, outlineTime.effectColor, Color.white, 0.5f).setLoopPingPong(5).setEase(LeanTweenType.easeInOutCubic).setOnUpdate((Color color) => {
                    outlineTime.effectColor = color;
                });
                LeanTween.scale(labelTime.gameObject, new Vector3(1.1f, 1.1f, 0), 0.5f).setLoopPingPong(5).setEase(LeanTweenType.easeInOutCubic);
            }
        }
    }
    public void OutOfTime(bool timeAlreadyAdded) {
        popupOutOfTime.OpenPopup();
        CanvasOutOfTime component = popupOutOfTime.GetPopup().GetComponent<CanvasOutOfTime>();
        // The coroutine is started on the popup's own component, so it runs on the popup's object
        // rather than on this canvas.
        component.StartCoroutine(component.Open(timeAlreadyAdded));
    }
    private IEnumerator RunAnnouncement(string message, float delay) {
        // Each announcement shows the message, fades it in, waits delay seconds and then fades it
        // out. A later call replaces the text at once.
        PlaySfx(sfxMessage);
        labelAnnouncer.text = message;
        faderAnnouncer.FadeIn();
        yield return new WaitForSeconds(delay);
        faderAnnouncer.FadeOut();
    }
    private string CalculateColor(int par, int strokes) {
        // A negative result (under par) gives "green", a positive one gives "red", and exactly par
        // uses a fixed hex color.
        int value = strokes - par;
        if(value < 0) {
            return "green";
        } else if(value > 0) {
            return "red";
        } else {
            return "#2C94BCFF";
        }
    }
    private void PlaySfx(AudioClip clip, float volumeScale = 1f) {
        // Clips that are not assigned are skipped, so optional sound slots can be left empty.
        if(clip == null) {
            return;
        }
        audioSource.PlayOneShot(clip, volumeScale);
    }
}
