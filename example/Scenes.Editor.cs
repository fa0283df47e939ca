/*
 * Builds the objects of the level editor scene and of the scene that plays an edited layout.
 * EditorInventory makes the inventory asset, whose categories follow TileType and whose objects
 * are Tee, Hole and Bumper in that order. LevelEditor stores it in the static editorInventory and
 * LevelLoader reads it back, so the editor scene must have been built earlier in the same run.
 * Both builders keep each root inactive while its components' fields are wired and activate it
 * afterwards, so the components wake with their references set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level editor's scene and the loader scene that plays its layout.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The editor's inventory asset, shared by the editor and the loader scene: one category per
    /// TileType in its order (two variants each but Empty), and the objects Tee, Hole (one each,
    /// on an End) and Bumper (any number, on a Straight or Center).
    /// </summary>
    public static LevelEditorInventory editorInventory;

    public static LevelEditorInventory EditorInventory()
    {
        var inventory = ScriptableObject.CreateInstance<LevelEditorInventory>();
        inventory.categories = new List<LevelEditorCategory>();
        foreach (TileType type in Enum.GetValues(typeof(TileType)))
        {
            var category = ScriptableObject.CreateInstance<LevelEditorCategory>();
            category.id = type.ToString();
            // Empty gets an empty item array; every other type gets two items whose ids add A and
            // B, so TileType.Straight gives "StraightA" and "StraightB".
            category.items = type == TileType.Empty ? new LevelEditorItem[0]
                : new[] { EditorItem<LevelEditorItem>(type + "A"), EditorItem<LevelEditorItem>(type + "B") };
            inventory.categories.Add(category);
        }
        var hole = EditorItem<LevelEditorObject>("Hole");
        // The Hole prefab gets its Flag child before its FlagController, the same order Flag uses
        // for a level's hole.
        LevelPart("Flag", hole.prefab.transform);
        hole.prefab.AddComponent<FlagController>();
        // The order Tee, Hole, Bumper is relied on by the indices below and by LevelLoader, which
        // takes entries 0 and 1 as its tee and hole.
        inventory.objects = new List<LevelEditorObject> { EditorItem<LevelEditorObject>("Tee"), hole, EditorItem<LevelEditorObject>("Bumper") };
        // Tee and Hole both get quantity 1; Bumper's quantity is left as created.
        inventory.objects[0].quantity = hole.quantity = 1;
        // The chained assignment gives Tee and Hole one shared list instance, so adding a tile
        // type to one changes both.
        inventory.objects[0].preferredTiles = hole.preferredTiles = new List<TileType> { TileType.End };
        inventory.objects[2].preferredTiles = new List<TileType> { TileType.Straight, TileType.Center };
        return inventory;
    }

    /// <summary>
    /// The constraint also admits LevelEditorObject, so one helper makes both tile items and
    /// objects; each gets a blank sprite named after its id and a prefab made by Engine.Prefab
    /// under the same id.
    /// </summary>
    private static T EditorItem<T>(string id) where T : LevelEditorItem
    {
        var item = ScriptableObject.CreateInstance<T>();
        item.id = id;
        item.icon = new Sprite { name = id };
        item.prefab = Engine.Prefab(id);
        return item;
    }

    /// <summary>
    /// The LevelEditor scene: a following camera, the editor with its grid and cursor, its canvas
    /// (buttons, labels, mode toggles, the variants/objects panel of six slots) and the editor
    /// menu, closed, opened by the canvas's Menu button.
    /// </summary>
    public static CanvasEditor LevelEditor()
    {
        editorInventory = EditorInventory();
        new GameObject("Main Camera", typeof(Camera), typeof(FollowCamera)).tag = "MainCamera";
        var editorObject = new GameObject("LevelEditor");
        // The editor stays inactive until grid, cursor, inventory and materials are set, so its
        // Awake and OnEnable see them.
        editorObject.SetActive(false);
        var editor = editorObject.AddComponent<LevelEditor>();
        editor.grid = new GameObject("Grid").transform;
        editor.tile = new GameObject("Cursor").transform;
        editor.inventory = editorInventory;
        editor.originalMaterials = editor.replacementMaterials = new Material[0];
        editorObject.SetActive(true);

        var canvasObject = new GameObject("CanvasEditor");
        canvasObject.SetActive(false);
        var panel = LevelPart("PanelCategory", canvasObject.transform, typeof(CanvasGroup));
        var content = LevelPart("Content", panel.transform, typeof(ToggleGroup));
        LevelPart("Scrollbar", panel.transform, typeof(Scrollbar));
        var uiCategory = panel.AddComponent<UIEditorCategory>();
        uiCategory.levelEditor = editor;
        // Six item slots, each a child of Content with an Icon image, joined to Content's
        // ToggleGroup so at most one slot is on at a time.
        uiCategory.uiItems = new UIEditorItem[6];
        for (int i = 0; i < uiCategory.uiItems.Length; i++)
        {
            var slot = LevelPart("Item" + i, content.transform);
            var item = slot.AddComponent<UIEditorItem>();
            item.icon = LevelPart("Icon", slot.transform, typeof(Image)).GetComponent<Image>();
            slot.GetComponent<Toggle>().group = content.GetComponent<ToggleGroup>();
            uiCategory.uiItems[i] = item;
        }

        var canvas = canvasObject.AddComponent<CanvasEditor>();
        canvas.levelEditor = editor;
        canvas.uiCategory = uiCategory;
        canvas.labelCoordinates = LevelPart("Coordinates", canvasObject.transform, typeof(Text)).GetComponent<Text>();
        canvas.labelRotation = LevelPart("Rotation", canvasObject.transform, typeof(Text)).GetComponent<Text>();
        canvas.buttonLeft = EditorButton("Left", canvasObject, canvas.OnLeftClick);
        canvas.buttonRight = EditorButton("Right", canvasObject, canvas.OnRightClick);
        canvas.buttonForward = EditorButton("Forward", canvasObject, canvas.OnForwardClick);
        canvas.buttonBackward = EditorButton("Backward", canvasObject, canvas.OnBackwardClick);
        canvas.buttonUp = EditorButton("Up", canvasObject, canvas.OnUpClick);
        canvas.buttonDown = EditorButton("Down", canvasObject, canvas.OnDownClick);
        canvas.buttonRotateLeft = EditorButton("RotateLeft", canvasObject, canvas.OnRotateLeftClick);
        canvas.buttonRotateRight = EditorButton("RotateRight", canvasObject, canvas.OnRotateRightClick);
        var modes = LevelPart("Modes", canvasObject.transform, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        canvas.toggleTiles = LevelPart("Tiles", modes.transform, typeof(Toggle)).GetComponent<Toggle>();
        canvas.toggleObjects = LevelPart("Objects", modes.transform, typeof(Toggle)).GetComponent<Toggle>();
        // Tiles starts selected, and only it gets the mode listener: with both toggles in one
        // group, choosing Objects switches Tiles off, which fires the listener as well.
        canvas.toggleTiles.isOn = true;
        canvas.toggleTiles.group = canvas.toggleObjects.group = modes;
        canvas.toggleTiles.onValueChanged.AddListener(canvas.OnPlacemenetModeChanged);
        // imageAction is the Action button's own Image.
        canvas.imageAction = EditorButton("Action", canvasObject, canvas.OnActionClick).GetComponent<Image>();
        canvas.spriteActions = new[] { new Sprite { name = "Place" }, new Sprite { name = "Remove" } };

        // The menu is a child of the editor canvas and starts inactive; the canvas's Menu button
        // shows it and Resume hides it, while the menu's own Menu button calls OnMenuClick, so two
        // objects named ButtonMenu exist, one on each level.
        var menu = LevelPart("CanvasEditorMenu", canvasObject.transform);
        menu.SetActive(false);
        var editorMenu = menu.AddComponent<CanvasEditorMenu>();
        EditorButton("Menu", canvasObject, () => menu.SetActive(true));
        EditorButton("Resume", menu, () => menu.SetActive(false));
        EditorButton("Save", menu, editorMenu.OnSaveClick);
        EditorButton("Load", menu, editorMenu.OnLoadClick);
        EditorButton("Test", menu, editorMenu.OnTestClick);
        EditorButton("Menu", menu, editorMenu.OnMenuClick);
        canvasObject.SetActive(true);
        return canvas;
    }

    /// <summary>
    /// The LevelLoader scene: LevelBase with the editor's layout (GameManager.levelJson) for its
    /// course, built by a LevelLoader whose tee and hole are the inventory's Tee and Hole.
    /// </summary>
    public static LevelLoader LevelLoader()
    {
        GameController game = LevelBase();
        var course = new GameObject("Course");
        // The course stays inactive until the loader has its inventory, controller, tee and hole.
        course.SetActive(false);
        var loader = course.AddComponent<LevelLoader>();
        loader.inventory = editorInventory;
        loader.gameController = game;
        loader.tee = editorInventory.objects[0];
        loader.hole = editorInventory.objects[1];
        course.SetActive(true);
        // LevelBase leaves game.flag unset; this line reads it only after the course holding the
        // loader has been activated.
        game.ballPrefab.GetComponent<FlowPathfinding.Seeker>().target = game.flag.transform;
        return loader;
    }

    private static Ricimi.AnimatedButton EditorButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
    {
        // Each button is a child named "Button" plus the name, with an Image and an AnimatedButton
        // whose click runs onClick.
        var button = LevelPart("Button" + name, parent.transform, typeof(Image)).AddComponent<Ricimi.AnimatedButton>();
        button.onClick.AddListener(onClick);
        return button;
    }
}
