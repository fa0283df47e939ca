/*
 * Drives the level editor scene through keys, the editor's methods and its UI buttons, then checks
 * the tiles, objects, labels and scenes that result. The constructor builds the scene anew for
 * each test. The helpers At, Act and Shape walk the cursor to a cell and then act on it or read
 * its tile. Key presses reach the editor only as frames are stepped, while direct editor calls
 * show their effect at once.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The level editor, its menu and the test play of its layout, and the rules they rest on.
/// </summary>
public class EditorTests : TestHost
{
    private readonly CanvasEditor canvas;
    private readonly LevelEditor editor;

    public EditorTests()
    {
        canvas = Scenes.LevelEditor();
        editor = canvas.levelEditor;
        Engine.Step();
    }

    /// <summary>
    /// Runs two frames after the press, and the checks that follow a key rely on that.
    /// </summary>
    private void Key(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step(2);
    }

    /// <summary>The tile at the cell, with the cursor moved there as the editor's buttons move it.</summary>
    private LevelTile At(int x, int z, int y = 0)
    {
        // Moves one cell at a time through the editor's own Go methods. The target must lie inside
        // the grid, or a loop never reaches it.
        while (editor.GetCursorX() != x) { if (editor.GetCursorX() < x) editor.GoRight(); else editor.GoLeft(); }
        while (editor.GetCursorZ() != z) { if (editor.GetCursorZ() < z) editor.GoForward(); else editor.GoBackward(); }
        while (editor.GetCursorY() != y) { if (editor.GetCursorY() < y) editor.GoUp(); else editor.GoDown(); }
        return editor.GetTileAtCursor();
    }

    /// <summary>Presses the parent's child button named "Button" + name.</summary>
    private static void Press(Component parent, string name) => parent.transform.Find("Button" + name).GetComponent<Ricimi.AnimatedButton>().Press();

    private void Act(int x, int z, int y = 0)
    {
        At(x, z, y);
        editor.Action();
    }

    private string Shape(int x, int z, int y = 0)
    {
        var tile = At(x, z, y);
        // Gives the type and rotation in degrees, such as "End 90".
        return tile.type + " " + tile.rotTile;
    }

    [Fact]
    public void CursorMovesWithinTheGridOnKeysAndButtons()
    {
        // The label reads [x, y, z], and the Down button is off at height 0.
        Assert.Equal("[5, 0, 5]", canvas.labelCoordinates.text);
        Assert.False(canvas.buttonDown.interactable);
        // LeftArrow takes x from 5 to 4, UpArrow takes z from 5 to 6, and W raises y to 1.
        Key(KeyCode.LeftArrow);
        Key(KeyCode.UpArrow);
        Key(KeyCode.W);
        Assert.Equal("[4, 1, 6]", canvas.labelCoordinates.text);
        Assert.True(canvas.buttonDown.interactable);
        // Six presses from x = 4 stop at 0, and the arrow key after them changes nothing, so the
        // cursor stays at the edge and Left turns off.
        for (int i = 0; i < 6; i++) { ((Ricimi.AnimatedButton)canvas.buttonLeft).Press(); Engine.Step(); }
        Key(KeyCode.LeftArrow);
        Assert.Equal("[0, 1, 6]", canvas.labelCoordinates.text);
        Assert.False(canvas.buttonLeft.interactable);
        Assert.True(canvas.buttonRight.interactable);
        Engine.Run(3);
        var camera = Camera.main.GetComponent<FollowCamera>();
        Assert.True(Vector3.Distance(camera.transform.position, editor.tile.position + camera.offset) < 0.01f);
    }

    [Fact]
    public void ActionPlacesAndRemovesTilesShapedByTheirNeighbours()
    {
        // A lone tile is an End at rotation 0 built from EndA, and the action icon shows Remove
        // over an occupied cell.
        Key(KeyCode.Space);
        Assert.Equal("End 0", Shape(5, 5));
        Assert.Equal("EndA", editor.GetTileAtCursor().objTile.name);
        Engine.Step();
        Assert.Equal("Remove", canvas.imageAction.sprite.name);
        // Neighbouring tiles reshape each other: a row of three is two Ends facing inward (90 and
        // 270) around a Straight 90. Removing the right tile turns the middle one into End 270.
        Act(4, 5);
        Act(6, 5);
        Assert.Equal(new[] { "End 90", "Straight 90", "End 270" }, new[] { Shape(4, 5), Shape(5, 5), Shape(6, 5) });
        Act(6, 5);
        Assert.Equal(new[] { "End 90", "End 270", "Empty 0" }, new[] { Shape(4, 5), Shape(5, 5), Shape(6, 5) });
        Engine.Step();
        Assert.True(editor.GetTileAtCursor().objTile == null);
        // Filling the 3x3 block around (5, 5) makes its middle a Center. Removing the middle then
        // turns (4, 5) into Straight 0 and the corner (4, 6) into Turn 180.
        for (int x = 4; x <= 6; x++) for (int z = 4; z <= 6; z++) if (At(x, z).IsEmpty) editor.Action();
        Assert.Equal("Center 0", Shape(5, 5));
        Act(5, 5);
        Assert.Equal(new[] { "Straight 0", "Turn 180" }, new[] { Shape(4, 5), Shape(4, 6) });
    }

    [Fact]
    public void PanelShowsTheVariantsOfTheTileAndPicksOne()
    {
        var items = canvas.uiCategory.uiItems;
        Key(KeyCode.Space);
        // After twenty frames the panel lists an End's two variants, with the current one on and
        // the unused slots hidden and unselectable.
        Engine.Step(20);
        Assert.Equal(new[] { "EndA", "EndB" }, items.Take(2).Select(i => i.icon.sprite.name));
        Assert.True(items[0].GetToggle().isOn);
        Assert.All(items.Skip(2), i => Assert.False(i.icon.enabled || i.IsSelectable()));
        Assert.Equal(1, canvas.uiCategory.GetComponent<CanvasGroup>().alpha);
        // Turning a toggle on swaps the cursor tile's model, and X returns to EndA together with
        // its toggle.
        items[1].GetToggle().isOn = true;
        Assert.Equal("EndB", editor.GetTileAtCursor().objTile.name);
        Key(KeyCode.X);
        Assert.Equal("EndA", editor.GetTileAtCursor().objTile.name);
        Assert.True(items[0].GetToggle().isOn);
    }

    [Fact]
    public void ObjectModePlacesTurnsAndRemovesTheSelectedObject()
    {
        var items = canvas.uiCategory.uiItems;
        Act(4, 5); Act(5, 5); Act(6, 5);
        At(4, 5);
        Key(KeyCode.E);
        Assert.True(canvas.toggleObjects.isOn && !canvas.toggleTiles.isOn);
        // On an End, the first two objects can be chosen and the third cannot.
        Assert.Equal(new[] { true, true, false }, items.Take(3).Select(i => i.IsSelectable()));
        Assert.False(items[2].GetToggle().interactable);
        Assert.True(items[0].GetToggle().isOn);
        Key(KeyCode.C);
        Assert.True(items[1].GetToggle().isOn);
        Key(KeyCode.X);
        Key(KeyCode.Space);
        Assert.Equal("Tee", editor.GetTileAtCursor().objObj.name);
        // D turns by 90 and A by -90, so D, A, A ends at -90, which is shown and read as 270.
        Key(KeyCode.D);
        Assert.Equal("90°", canvas.labelRotation.text);
        Key(KeyCode.A); Key(KeyCode.A);
        Assert.Equal(270, editor.GetTileAtCursor().objObj.transform.eulerAngles.y, 3);
        Assert.Equal("270°", canvas.labelRotation.text);
        Assert.True(canvas.buttonRotateLeft.interactable);

        At(5, 5);
        Engine.Step();
        // Over the Straight, only the third object can be chosen and rotating is off, and Space
        // places a Bumper there.
        Assert.Equal(new[] { false, false, true }, items.Take(3).Select(i => i.IsSelectable()));
        Assert.False(canvas.buttonRotateLeft.interactable);
        Key(KeyCode.Space);
        Assert.Equal("Bumper", editor.GetTileAtCursor().objObj.name);
        At(6, 5);
        Engine.Step();
        // Space places a Hole here and a second Space removes it; Q then returns to tile mode.
        Key(KeyCode.Space);
        Assert.Equal("Hole", editor.GetTileAtCursor().objObj.name);
        Key(KeyCode.Space);
        Assert.False(editor.GetTileAtCursor().HasObject);
        Key(KeyCode.Q);
        Assert.True(canvas.toggleTiles.isOn && !canvas.toggleObjects.isOn);
    }

    [Fact]
    public void MenuPausesTheEditorSavesLoadsAndLeaves()
    {
        // Builds three tiles, a Tee at (4, 5) and a Bumper at (5, 5) turned right, then leaves the
        // cursor raised at (6, 5, 1). The save text taken at this point is the reference for the
        // rest of the test.
        Act(4, 5); Act(5, 5); Act(6, 5);
        editor.SetPlacementMode(PlacementMode.Object);
        Act(4, 5);
        editor.SetObjectIndex(2);
        Act(5, 5);
        editor.RotateRight();
        editor.SetObjectIndex(1);
        At(6, 5, 1);
        string json = editor.Save();
        Press(canvas, "Menu");
        var menu = canvas.GetComponentInChildren<CanvasEditorMenu>();
        // While the menu is open, S does not lower the cursor; after Resume it does, from height 1
        // to 0.
        Key(KeyCode.S);
        Assert.Equal(1, editor.GetCursorY());
        Press(menu, "Load");
        Assert.Equal(json, editor.Save());
        Press(menu, "Save");
        Assert.Equal(json, File.ReadAllText(Path.Combine(Application.persistentDataPath, "TestLevel.json")));
        Press(menu, "Resume");
        Key(KeyCode.S);
        Assert.Equal(0, editor.GetCursorY());
        Act(5, 5);
        editor.SetPlacementMode(PlacementMode.Tile);
        Act(6, 5);

        // Load undoes the later edits, and one frame on the editor holds the five rebuilt models.
        Press(canvas, "Menu");
        Press(menu, "Load");
        Assert.Equal(json, editor.Save());
        Engine.Step();
        Assert.Equal(new[] { "Bumper", "EndA", "EndA", "StraightA", "Tee" },
            Enumerable.Range(0, editor.transform.childCount).Select(i => editor.transform.GetChild(i).name).OrderBy(n => n));
        Press(menu, "Menu");
        Engine.Step();
        // The scene change shows only after the extra frame.
        Assert.Equal(GameManager.SceneMenuHome, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TestPlaysTheEditedLayoutWhereTheBallCanBeHoled()
    {
        Scenes.Register();
        Act(4, 5); Act(5, 5); Act(6, 5);
        editor.SetPlacementMode(PlacementMode.Object);
        Act(4, 5);
        editor.RotateRight();
        editor.SetObjectIndex(1);
        Act(6, 5);
        Press(canvas, "Menu");
        Press(canvas.GetComponentInChildren<CanvasEditorMenu>(), "Test");
        Engine.Step();
        Assert.Equal(GameManager.SceneLevelLoader, SceneManager.GetActiveScene().name);
        var game = Object.FindObjectOfType<GameController>();
        // Cells 4 and 6 on x map to world x -0.5 and 1.5, one unit per cell.
        Assert.Equal(new Vector3(-0.5f, 0, 0.5f), game.tee.position);
        Assert.Equal(new Vector3(1.5f, 0, 0.5f), game.flag.transform.position);
        // Each object follows its own tile, and the tiles run in x order.
        Assert.Equal(new[] { "EndA", "Tee", "StraightA", "EndA", "Hole" },
            Enumerable.Range(0, game.tee.parent.childCount).Select(i => game.tee.parent.GetChild(i).name));
        Assert.Equal("-", game.canvasGame.labelHole.text);

        var ball = Object.FindObjectOfType<BallController>();
        Assert.Same(game.flag.transform, ball.GetSeeker().target);
        Input.PressButton("Jump");
        Engine.Run(0.8f);
        Input.PressButton("Jump");
        // After two Jump presses, the ball must reach Finished within RunUntil's limit of 600.
        Assert.True(Engine.RunUntil(() => ball.GetState() == BallState.Finished, 600));
    }

    [Fact]
    public void SlopesFormBelowATileAboveAndUnblockWhenItGoes()
    {
        // A tile two levels up at (5, 4) turns (5, 5) into Slope2 and blocks the cells above it at
        // heights 1 and 2.
        Act(5, 6); Act(5, 5);
        Act(5, 4, 2);
        Assert.Equal("Slope2 0", Shape(5, 5));
        Assert.True(At(5, 5, 1).IsBlocked && At(5, 5, 2).IsBlocked);
        // Action on the blocked cell places nothing.
        editor.Action();
        Assert.False(editor.GetTileAtCursor().HasTile);

        // Removing the high tile makes (5, 5) an End again and unblocks it. A tile at height 1
        // instead gives Slope1 and blocks height 1 only, and a save and load keep that.
        Act(5, 4, 2);
        Assert.Equal("End 0", Shape(5, 5));
        Assert.False(At(5, 5, 1).IsBlocked || At(5, 5, 2).IsBlocked);
        Act(5, 4, 1);
        Assert.Equal("Slope1 0", Shape(5, 5));
        Assert.True(At(5, 5, 1).IsBlocked);
        Assert.False(At(5, 5, 2).IsBlocked);
        editor.Load(editor.Save());
        Assert.True(At(5, 5, 1).IsBlocked);
        Act(5, 4, 1);
        Act(5, 5, 1);
        Assert.Equal(new[] { "End 0", "End 0" }, new[] { Shape(5, 5), Shape(5, 5, 1) });
    }

    [Fact]
    public void ObjectLimitsCountDownOnRemovalAndResetOnLoad()
    {
        // With the first object on (4, 5), the same object is refused at (6, 5).
        Act(4, 5); Act(6, 5);
        editor.SetPlacementMode(PlacementMode.Object);
        Act(4, 5); Act(6, 5);
        Assert.False(At(6, 5).HasObject);
        LevelTile tee = At(4, 5);
        editor.ReplaceTile(tee, tee.type, tee.rotTile, 1);
        Assert.True(tee.HasObject);
        // Once the replaced object at (4, 5) is removed, the object refused before can go on (6,
        // 5).
        Act(4, 5); Act(6, 5);
        Engine.Step();
        Assert.Equal(new[] { false, true }, new[] { At(4, 5).HasObject, At(6, 5).HasObject });
        // After a load the limit counts the loaded objects: with one at (6, 5), Action at (4, 5)
        // adds nothing.
        editor.Load(editor.Save());
        Act(4, 5);
        Engine.Step();
        Assert.Equal(new[] { false, true }, new[] { At(4, 5).HasObject, At(6, 5).HasObject });
    }

    [Fact]
    public void SaveListsOnlyOccupiedCells()
    {
        Act(4, 5); Act(5, 5); Act(6, 5); Act(5, 5);
        var data = JsonUtility.FromJson<LevelEditorData>(editor.Save());
        // Only the two occupied cells are saved, and each p holds x, height and z.
        Assert.Equal(new[] { "4 0 5", "6 0 5" }, data.tiles.Select(t => t.p.x + " " + t.p.y + " " + t.p.z));
    }
}
