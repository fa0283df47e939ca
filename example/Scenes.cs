using System;
using System.Reflection;
using EZCameraShake;
using FlowPathfinding;
using Ricimi;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part of loading a scene: builds the scene's objects, with blank art.
/// </summary>
public static partial class Scenes
{
    /// <summary>The flag's distance from the tee, which stands at the origin facing +z.</summary>
    public const float HoleDistance = 10;
    public const float BallDrag = 2;
    public const int BuddyCount = 10;

    /// <summary>
    /// Builds each scene as it loads by the parameterless Scenes method of its name; the scenes
    /// "Level0001" to "Level0060" by Level.
    /// </summary>
    public static void Register()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            string name = scene.name;
            if (name.StartsWith(GameManager.SceneLevel) && int.TryParse(name.Substring(GameManager.SceneLevel.Length), out _))
            {
                name = nameof(Level);
            }
            typeof(Scenes).GetMethod(name, Type.EmptyTypes)?.Invoke(null, null);
        };
    }

    /// <summary>A level: LevelBase, a ground mesh, the tee and the flag HoleDistance ahead of it.</summary>
    public static GameController Level()
    {
        GameController game = LevelBase();
        var ground = new GameObject("Level", typeof(MeshRenderer));
        ground.layer = LayerMask.NameToLayer("Level");
        game.levelCollider = ground.AddComponent<MeshCollider>();
        game.levelCollider.sharedMesh = new Mesh();
        game.tee = new GameObject("Tee").transform;
        game.flag = Flag(new Vector3(0, 0, HoleDistance));
        game.ballPrefab.GetComponent<Seeker>().target = game.flag.transform;
        return game;
    }

    /// <summary>
    /// All of a level but its course: the camera rig, the HUD and its popups, the GameController
    /// with its prefabs, the aim line, the announcer, effect pools, music, navigator and event
    /// system. The caller sets the controller's tee and flag before its Start.
    /// </summary>
    public static GameController LevelBase()
    {
        var rig = new GameObject("CameraRig");
        var cam = LevelPart("Main Camera", rig.transform);
        cam.tag = "MainCamera";
        cam.transform.localRotation = Quaternion.Euler(30, 45, 0);
        LevelPart("Background", cam.transform, typeof(MeshRenderer));
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraShaker>();
        var cameraController = rig.AddComponent<CameraController>();

        var hud = new GameObject("CanvasGame");
        hud.SetActive(false);
        hud.AddComponent<AudioSource>();
        var outOfTime = hud.AddComponent<PopupOpener>();
        outOfTime.popupPrefab = LevelPopup<CanvasOutOfTime>();
        outOfTime.popupPrefab.AddComponent<SceneTransition>().scene = GameManager.SceneLevelFail;
        var canvas = hud.AddComponent<CanvasGame>();
        canvas.popupOpener = outOfTime;
        canvas.helpOpener = LevelPart("ButtonHelp", hud.transform, typeof(PopupOpener)).GetComponent<PopupOpener>();
        canvas.helpOpener.popupPrefab = LevelPopup<CanvasHelp>();
        var pause = LevelPart("ButtonPause", hud.transform, typeof(PopupOpener)).GetComponent<PopupOpener>();
        pause.popupPrefab = LevelPopup<CanvasPause>();
        var restart = LevelPart("RestartButton", pause.popupPrefab.transform, typeof(AnimatedButton), typeof(SceneTransition));
        var restartClick = restart.GetComponent<AnimatedButton>().onClick;
        restartClick.AddListener(pause.popupPrefab.GetComponent<CanvasPause>().StartSceneTransition);
        restartClick.AddListener(pause.popupPrefab.GetComponent<Popup>().Close);
        restartClick.AddListener(restart.GetComponent<SceneTransition>().PerformTransition);
        Blanks(canvas);
        canvas.labelTime.gameObject.AddComponent<Outline>();
        canvas.buttonZoomIn.onClick.AddListener(canvas.OnZoomInClick);
        canvas.buttonZoomOut.onClick.AddListener(canvas.OnZoomOutClick);
        hud.SetActive(true);

        var game = new GameObject("GameController").AddComponent<GameController>();
        game.ballPrefab = BallPrefab();
        game.buddyPrefabs = BuddyPrefabs();
        game.canvasGame = canvas;
        game.cameraController = cameraController;
        game.aimController = new GameObject("Aim").AddComponent<AimController>();
        game.announcer = Blanks(new GameObject("Announcer").AddComponent<AnnouncerController>(), 10);
        foreach (string pool in new[] { "FXFire", "FXHole", "FXConfetti" }) { EffectPool(pool); }
        new GameObject("BackgroundMusic", typeof(AudioSource), typeof(BackgroundMusic));
        new GameObject("Navigator", typeof(Navigator));
        new GameObject("EventSystem", typeof(EventSystem));
        return game;
    }

    /// <summary>A hole: the flag model is its first child.</summary>
    public static FlagController Flag(Vector3 position)
    {
        var hole = new GameObject("Hole");
        hole.transform.position = position;
        LevelPart("Flag", hole.transform, typeof(MeshRenderer));
        return hole.AddComponent<FlagController>();
    }

    /// <summary>The ball: blank sound clips, the drag that stops it, and its effect objects as children.</summary>
    public static GameObject BallPrefab()
    {
        var ball = Engine.Prefab("Ball");
        foreach (Type part in new[] { typeof(OutlineSystem), typeof(TrailController), typeof(TrackController), typeof(ShadowProjector) })
        {
            LevelPart(part.Name, ball.transform, part);
        }
        ball.AddComponent<Rigidbody>().drag = BallDrag;
        ball.AddComponent<Seeker>();
        Blanks(ball.AddComponent<BallController>(), 2);
        return ball;
    }

    /// <summary>BuddyCount buddies, buddy 8 named Goldie.</summary>
    public static GameObject[] BuddyPrefabs()
    {
        var buddies = new GameObject[BuddyCount];
        for (int i = 0; i < BuddyCount; i++) { buddies[i] = BuddyPrefab(i == (int)BuddyType.Goldie ? "Goldie" : "Buddy" + i); }
        return buddies;
    }

    /// <summary>A buddy: a model with an animator under it, three skins, and its PlayerController.</summary>
    public static GameObject BuddyPrefab(string name)
    {
        var buddy = Engine.Prefab(name);
        LevelPart("Model", buddy.transform, typeof(MeshRenderer), typeof(Animator));
        Blanks(buddy.AddComponent<PlayerCustomizer>(), 3).displayName = name;
        buddy.AddComponent<PlayerController>();
        return buddy;
    }

    /// <summary>The results of a finished level, with the hotseat scoreboard popup (closed).</summary>
    public static CanvasLevelWin LevelComplete()
    {
        var root = new GameObject("CanvasLevelWin");
        root.SetActive(false);
        root.AddComponent<SceneTransition>();
        var win = root.AddComponent<CanvasLevelWin>();
        win.buttonNext = LevelPart("ButtonNext", root.transform, typeof(AnimatedButton));
        win.buttonNext.GetComponent<AnimatedButton>().onClick.AddListener(win.NextLevel);
        LevelPart("ButtonRestart", root.transform, typeof(AnimatedButton)).GetComponent<AnimatedButton>().onClick.AddListener(win.RestartLevel);
        LevelPart("ButtonLevels", root.transform, typeof(AnimatedButton)).GetComponent<AnimatedButton>().onClick.AddListener(win.SelectLevel);
        win.popupScoreboard = LevelPart("PopupScoreboard", root.transform);
        win.popupScoreboard.SetActive(false);
        var board = Blanks(win.popupScoreboard.AddComponent<CanvasScoreboard>());
        for (int i = 0; i < board.textNames.Length; i++) { board.textNames[i].text = "Player " + (i + 1); }
        Blanks(win, 3);
        root.SetActive(true);
        return win;
    }

    /// <summary>The screen of a level lost on time.</summary>
    public static CanvasLevelLose LevelFail()
    {
        var root = new GameObject("CanvasLevelLose");
        root.SetActive(false);
        root.AddComponent<SceneTransition>();
        var lose = Blanks(root.AddComponent<CanvasLevelLose>());
        lose.buttonRepeat.onClick.AddListener(lose.RestartLevel);
        root.SetActive(true);
        return lose;
    }

    /// <summary>
    /// Gives each unset public field of the script a blank: a child named after the field holding
    /// the field's component, or an inactive child for a GameObject (a panel the script shows); a
    /// named asset for a Sprite, AudioClip or Material; count of them for an array. Call it while
    /// the script's object is inactive or a prefab, since Awake may read them.
    /// </summary>
    private static T Blanks<T>(T script, int count = 4) where T : Component
    {
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            bool array = field.FieldType.IsArray;
            Type type = array ? field.FieldType.GetElementType() : field.FieldType;
            if (field.GetValue(script) != null || !typeof(Object).IsAssignableFrom(type)) { continue; }
            if (!array) { field.SetValue(script, Blank(type, field.Name, script.transform)); continue; }
            var values = Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++) { values.SetValue(Blank(type, field.Name + i, script.transform), i); }
            field.SetValue(script, values);
        }
        return script;
    }

    private static Object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
        {
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        var go = LevelPart(name, parent);
        if (type == typeof(GameObject)) { go.SetActive(false); return go; }
        return go.AddComponent(type);
    }

    /// <summary>A child object, parented before its components are added.</summary>
    private static GameObject LevelPart(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (Type type in components) { go.AddComponent(type); }
        return go;
    }

    /// <summary>A popup prefab holding T, its fields blanks.</summary>
    private static GameObject LevelPopup<T>() where T : MonoBehaviour
    {
        var prefab = Engine.Prefab(typeof(T).Name);
        prefab.AddComponent<Popup>();
        Blanks(prefab.AddComponent<T>());
        return prefab;
    }

    private static void EffectPool(string name)
    {
        var prefab = Engine.Prefab(name);
        LevelPart("Particles", prefab.transform, typeof(ParticleSystem));
        prefab.AddComponent<ParticleController>();
        var pool = new GameObject(name).AddComponent<SmartPool>();
        pool.poolName = name;
        pool.prefab = prefab;
    }
}
