/*
 * Builds the level-select, buddies and lobby menu scenes. Register finds these builders by scene
 * name through reflection, so each method name, MeneBuddies included, must match its scene's name
 * or that scene gets no objects. Every screen starts from MenuRoot, an inactive object with an
 * AudioSource; its canvas component's fields are filled with children made by MenuPart,
 * MenuObjects and MenuButton, and the root is activated last so the canvas wakes with them set.
 * Popups are prefabs from MenuPopupPrefab, opened by PopupOpener components that hold them.
 */
using Ricimi;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The menu scenes (level select, buddies, lobby) as their scenes hold them, with blank placeholders
/// for art and buddy models.
/// </summary>
public static partial class Scenes
{
    /// <summary>The level select: a course page of ten level buttons and the level popups.</summary>
    public static CanvasCourses MenuLevels()
    {
        var root = MenuRoot("CanvasLevels");
        var canvas = root.AddComponent<CanvasCourses>();
        canvas.buttonPrev = MenuButton("ButtonPrev", root.transform, canvas.ScrollLeft);
        canvas.buttonNext = MenuButton("ButtonNext", root.transform, canvas.ScrollRight);
        canvas.textCourses = MenuPart<Text>("TextCourses", root.transform);
        canvas.textStars = MenuPart<Text>("TextStars", root.transform);
        canvas.sceneTransition = MenuPart<SceneTransition>("ButtonBack", root.transform);

        GameObject coins = MenuPopupPrefab("PopupCoins");
        GameObject locked = MenuPopupPrefab("PopupLevelLocked");
        // The locked popup opens the coins popup through its own PopupOpener.
        locked.AddComponent<PopupOpener>().popupPrefab = coins;
        locked.AddComponent<CanvasLevelLocked>().textPrice = MenuPart<Text>("TextPrice", locked.transform);
        GameObject unlocked = MenuPopupPrefab("PopupLevelUnlocked");
        unlocked.AddComponent<SceneTransition>();
        var popup = unlocked.AddComponent<CanvasLevelUnlocked>();
        // Each public Text field of CanvasLevelUnlocked gets a child Text named after the field,
        // so a Text field added to that class is filled without editing this loop.
        foreach (var field in typeof(CanvasLevelUnlocked).GetFields())
        {
            if (field.FieldType == typeof(Text)) { field.SetValue(popup, MenuPart<Text>(field.Name, unlocked.transform)); }
        }
        popup.stars = MenuObjects("Star", 3, unlocked.transform);

        // The button count comes from the canvas's levelsPerCourse, so it follows that field.
        canvas.levels = new UILevel[canvas.levelsPerCourse];
        for (int i = 0; i < canvas.levels.Length; i++)
        {
            var button = new GameObject("Level" + i);
            button.transform.SetParent(root.transform, false);
            var level = button.AddComponent<UILevel>();
            button.AddComponent<AnimatedButton>().onClick.AddListener(level.Open);
            level.textLevel = MenuPart<Text>("TextLevel", button.transform);
            level.stars = MenuObjects("Star", 3, button.transform);
            level.imageLocked = MenuObjects("ImageLocked", 1, button.transform)[0];
            level.imageNew = MenuObjects("ImageNew", 1, button.transform)[0];
            // Each level button holds two PopupOpeners on the same object, one for the locked and
            // one for the unlocked popup; only the UILevel fields keep them apart, since
            // GetComponent<PopupOpener> returns just one.
            level.popupLocked = button.AddComponent<PopupOpener>();
            level.popupLocked.popupPrefab = locked;
            level.popupUnlocked = button.AddComponent<PopupOpener>();
            level.popupUnlocked.popupPrefab = unlocked;
            canvas.levels[i] = level;
        }
        root.SetActive(true);
        return canvas;
    }

    /// <summary>The buddies screen: a row of the buddy models and its canvas.</summary>
    public static CanvasBuddies MeneBuddies()
    {
        var row = new GameObject("Buddies");
        // Instantiate names a copy with a "(Clone)" suffix; the name is reset so each copy keeps
        // its prefab's name.
        foreach (GameObject prefab in BuddyPrefabs()) { Object.Instantiate(prefab, row.transform).name = prefab.name; }
        var root = MenuRoot("CanvasBuddies");
        var canvas = root.AddComponent<CanvasBuddies>();
        // The selector sits on the row that holds the buddy copies.
        canvas.characterSelector = row.AddComponent<CharacterSelectionController>();
        canvas.buttonPrev = MenuButton("ButtonPrev", root.transform, canvas.ScrollLeft);
        canvas.buttonNext = MenuButton("ButtonNext", root.transform, canvas.ScrollRight);
        canvas.buttonBuy = MenuButton("ButtonBuy", root.transform, canvas.Unlock);
        canvas.buttonSelect = MenuButton("ButtonSelect", root.transform, canvas.Select);
        canvas.imageLocked = MenuObjects("ImageLocked", 1, root.transform)[0];
        canvas.textName = MenuPart<Text>("TextName", root.transform);
        canvas.textCounter = MenuPart<Text>("TextCounter", root.transform);
        canvas.textPrice = MenuPart<Text>("TextPrice", root.transform);
        canvas.popupOpener = root.AddComponent<PopupOpener>();
        // This screen makes its own PopupCoins prefab, separate from the one the level select
        // makes.
        canvas.popupOpener.popupPrefab = MenuPopupPrefab("PopupCoins");
        canvas.sceneTransition = MenuPart<SceneTransition>("ButtonBack", root.transform);
        root.SetActive(true);
        return canvas;
    }

    /// <summary>
    /// The lobby: four seat panels, each with a button that opens the buddies screen for its seat's
    /// keys, add/remove buttons and a play button that sets the hotseat mode.
    /// </summary>
    public static CanvasLobby MenuLobby()
    {
        var root = MenuRoot("CanvasLobby");
        var canvas = root.AddComponent<CanvasLobby>();
        canvas.playerPrefabs = BuddyPrefabs();
        // The canvas's prev and next button fields hold the remove and add player buttons here.
        canvas.buttonPrev = MenuButton("ButtonRemove", root.transform, canvas.RemovePlayer);
        canvas.buttonNext = MenuButton("ButtonAdd", root.transform, canvas.AddPlayer);
        canvas.textPlayers = MenuPart<Text>("TextPlayers", root.transform);
        // Four panels named PanelPlayer1 to PanelPlayer4; the loop below and the four name fields
        // assume exactly four.
        canvas.playerPanels = MenuObjects("PanelPlayer", 4, root.transform);
        var names = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            Transform panel = canvas.playerPanels[i].transform;
            names[i] = MenuPart<Text>("TextPlayer", panel);
            var seat = MenuPart<BuddySelector>("ButtonBuddy", panel);
            // Seat keys are numbered from 1: the first panel uses BuddyId and SkinId followed by
            // "_1".
            seat.buddy = PlayerPrefKeys.BuddyId + "_" + (i + 1);
            seat.skin = PlayerPrefKeys.SkinId + "_" + (i + 1);
            var back = seat.gameObject.AddComponent<SceneSelector>();
            back.scene = GameManager.SceneMenuLobby;
            var transition = seat.gameObject.AddComponent<SceneTransition>();
            transition.scene = GameManager.SceneMeneBuddies;
            // The click runs its listeners in the order added: the seat's keys and the
            // SceneSelector holding the lobby scene are selected before the transition to the
            // buddies scene starts.
            var click = seat.gameObject.AddComponent<AnimatedButton>().onClick;
            click.AddListener(seat.Select);
            click.AddListener(back.Select);
            click.AddListener(transition.PerformTransition);
        }
        canvas.textPlayer1 = names[0];
        canvas.textPlayer2 = names[1];
        canvas.textPlayer3 = names[2];
        canvas.textPlayer4 = names[3];
        var mode = MenuPart<GameModeSelector>("ButtonPlay", root.transform);
        // The play button selects hotseat mode when clicked.
        mode.gameMode = GameMode.Hotseat;
        mode.gameObject.AddComponent<AnimatedButton>().onClick.AddListener(mode.Select);
        root.SetActive(true);
        return canvas;
    }

    private static GameObject MenuRoot(string name)
    {
        var root = new GameObject(name);
        // The root starts inactive; each builder activates it after wiring.
        root.SetActive(false);
        root.AddComponent<AudioSource>();
        return root;
    }

    private static T MenuPart<T>(string name, Transform parent) where T : Component
    {
        return LevelPart(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// Names run from 1: name "Star" with count 3 gives Star1, Star2 and Star3.
    /// </summary>
    private static GameObject[] MenuObjects(string name, int count, Transform parent)
    {
        var objects = new GameObject[count];
        for (int i = 0; i < count; i++) { objects[i] = MenuPart<Transform>(name + (i + 1), parent).gameObject; }
        return objects;
    }

    /// <summary>A button whose own image is its shine and whose child image is its icon.</summary>
    private static GameObject MenuButton(string name, Transform parent, UnityAction onClick)
    {
        var button = MenuPart<Image>(name, parent).gameObject;
        MenuPart<Image>("Icon", button.transform);
        button.AddComponent<AnimatedButton>().onClick.AddListener(onClick);
        return button;
    }

    private static GameObject MenuPopupPrefab(string name)
    {
        // Every call makes a new prefab with a Popup component; nothing is reused by name.
        var prefab = Engine.Prefab(name);
        prefab.AddComponent<Popup>();
        return prefab;
    }
}
