using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a level: spawns a ball and a buddy per player at the tee, passes the turn in seat order,
/// holes balls near the flag, counts the level's time down and ends the level.
/// </summary>
public class GameController : MonoBehaviour
{
    public GameObject ballPrefab;
    public GameObject[] buddyPrefabs;
    public Transform tee;
    public FlagController flag;
    /// <summary>
    /// Optional; its mesh is cached once for the balls' surface lookups.
    /// </summary>
    public MeshCollider levelCollider;
    public CanvasGame canvasGame;
    public CameraController cameraController;
    public AimController aimController;
    public AnnouncerController announcer;
    public Color[] playerColors = { new Color(0.99f, 0.48f, 0.62f), new Color(0.12f, 0.71f, 0.77f), new Color(0.99f, 0.8f, 0.2f), new Color(0.55f, 0.8f, 0.3f) };
    public float holeRadius = 0.5f;
    public float cameraTransitionDuration = 2;
    public float finishDelay = 2;

    private BallController[] balls;
    private BallController current;
    private LevelData level;
    private float timeLeft;
    private int shownSeconds = -1;
    private bool timeAdded;
    private bool playing;
    private bool outlines;

    #region Monobehaviour
    private void Awake()
    {
        GameManager.Initialize();
    }
    private void Start()
    {
        level = GameManager.gameData.levels[PlayerPrefs.GetInt(PlayerPrefKeys.SelectedLevel)];
        // Kept by the save that ends the level.
        level.isNew = false;
        int count = GameManager.gameMode == GameMode.Hotseat ? PlayerPrefs.GetInt(PlayerPrefKeys.BuddyCount) : 1;
        GameManager.levelStatistics.Reset(count);
        CachedMesh cachedMesh = levelCollider != null ? new CachedMesh(levelCollider.sharedMesh) : null;
        outlines = PlayerPrefs.GetInt(PlayerPrefKeys.ImageEffectsOn) > 0;
        balls = new BallController[count];
        for (int i = 0; i < count; i++)
        {
            int layer = LayerMask.NameToLayer("Player" + (i + 1));
            BallController ball = Instantiate(ballPrefab).GetComponent<BallController>();
            ball.Initialize(i, layer, playerColors[i], cachedMesh, tee.forward, tee.position, tee.rotation);
            // Spawned as the lobby spawns it; it shows up at the ball on its first turn. Solo play
            // takes the buddy picked on the Buddies screen, a hotseat seat its own.
            string seat = GameManager.gameMode == GameMode.Hotseat ? "_" + (i + 1) : "";
            GameObject prefab = buddyPrefabs[PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId + seat)];
            GameObject buddy = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            PlayerCustomizer customizer = buddy.GetComponent<PlayerCustomizer>();
            customizer.SetLayer(layer);
            customizer.ChangeSkin(PlayerPrefs.GetInt(PlayerPrefKeys.SkinId + seat));
            buddy.SetActive(false);
            OutlineSystem outline = ball.GetComponentInChildren<OutlineSystem>(true);
            if (outline != null) { outline.gameObject.SetActive(outlines); }
            ball.SetReferences(outlines ? outline : null, ball.GetComponentInChildren<TrailController>(true),
                ball.GetComponentInChildren<TrackController>(true), ball.GetComponentInChildren<ShadowProjector>(true),
                buddy.GetComponent<PlayerController>());
            balls[i] = ball;
        }
        flag.Initialize(balls);
        // The editor's test play has no hole number.
        canvasGame.Initialize(IsTestPlay() ? 0 : level.id + 1, level.par);
        cameraController.StartTransition(tee.position, flag.transform.position, cameraTransitionDuration);
        timeLeft = level.time;
        UpdateTime();
        playing = true;
        StartTurn(balls[0]);
    }
    private void Update()
    {
        if (!playing) { return; }
        BallState state = current.GetState();
        if (state == BallState.Moving &&
            (current.GetPosition() - flag.transform.position).sqrMagnitude <= holeRadius * holeRadius)
        {
            Hole(current);
        }
        else if (state == BallState.TurnOpp)
        {
            canvasGame.UpdateLastPower();
            NextTurn();
        }
        if (!playing) { return; }
        GameManager.levelStatistics.elapsedTime += Time.deltaTime;
        if (timeLeft > 0)
        {
            timeLeft = Mathf.Max(0, timeLeft - Time.deltaTime);
            UpdateTime();
            if (timeLeft <= 0)
            {
                Pause();
                canvasGame.OutOfTime(timeAdded);
            }
        }
    }
    #endregion

    #region Public
    public void Pause()
    {
        Time.timeScale = 0;
        foreach (BallController ball in balls)
        {
            if (ball.GetState() != BallState.Finished) { ball.Pause(); }
        }
    }
    /// <summary>
    /// With sceneTransition the scene is being left: time runs again, but play stays stopped.
    /// </summary>
    public void Resume(bool sceneTransition)
    {
        Time.timeScale = 1;
        if (sceneTransition)
        {
            playing = false;
            return;
        }
        foreach (BallController ball in balls)
        {
            if (ball.GetState() != BallState.Finished) { ball.Resume(); }
        }
    }
    public void AddTime(float seconds)
    {
        timeLeft += seconds;
        timeAdded = true;
        UpdateTime();
    }
    #endregion

    #region Private
    private void StartTurn(BallController ball)
    {
        current = ball;
        canvasGame.SetPlayer(ball);
        cameraController.SetPlayer(ball);
        aimController.SetPlayer(ball, outlines);
        ball.StartTurn();
    }
    /// <summary>
    /// The next unfinished ball in seat order, the current one last; the level ends when none is
    /// left.
    /// </summary>
    private void NextTurn()
    {
        for (int i = 1; i <= balls.Length; i++)
        {
            BallController ball = balls[(current.GetId() + i) % balls.Length];
            if (ball.GetState() != BallState.Finished)
            {
                StartTurn(ball);
                return;
            }
        }
        playing = false;
        StartCoroutine(Finish());
    }
    private void Hole(BallController ball)
    {
        ball.Disable();
        ball.Finish();
        canvasGame.Announce(level.par, ball.GetStrokes());
        announcer.Announce(level.par, ball.GetStrokes());
        NextTurn();
    }
    private IEnumerator Finish()
    {
        yield return new WaitForSeconds(finishDelay);
        SceneManager.LoadScene(GameManager.SceneLevelComplete);
    }
    private bool IsTestPlay()
    {
        return SceneManager.GetActiveScene().name == GameManager.SceneLevelLoader;
    }
    private void UpdateTime()
    {
        int seconds = Mathf.CeilToInt(timeLeft);
        if (seconds == shownSeconds) { return; }
        shownSeconds = seconds;
        canvasGame.UpdateTime(seconds / 60, seconds % 60);
    }
    #endregion
}
