/*
 * Keeps the level editor's on-screen controls in step with a LevelEditor. Each frame, Update reads
 * the cursor position, the placement mode, the tile under the cursor and which moves are possible.
 * It compares each value with the one cached in a last* field and updates only the UI elements
 * whose value changed. Each Update* helper writes the UI and then stores the new value in its
 * cache. The On*Click and toggle handlers work the other way and pass presses straight to
 * LevelEditor methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class CanvasEditor : MonoBehaviour {
    public LevelEditor levelEditor;

    public UIEditorCategory uiCategory;

    public Text labelCoordinates;
    public Text labelRotation;

    public Button buttonLeft;
    public Button buttonRight;
    public Button buttonForward;
    public Button buttonBackward;
    public Button buttonUp;
    public Button buttonDown;
    public Button buttonRotateLeft;
    public Button buttonRotateRight;
    public Toggle toggleTiles;
    public Toggle toggleObjects;
    
    public Image imageAction;
    public Sprite[] spriteActions;

    private int lastCursorX;
    private int lastCursorY;
    private int lastCursorZ;

    private bool lastButtonStateLeft;
    private bool lastButtonStateRight;
    private bool lastButtonStateForward;
    private bool lastButtonStateBackward;
    private bool lastButtonStateUp;
    private bool lastButtonStateDown;

    private bool lastActionState;
    private bool lastRotateState;

    private byte lastPlacementMode;
    private float lastObjectRotation;

    private readonly string ConstCoordinates = "[{0}, {1}, {2}]";
    private readonly string ConstDegree = "°";
    /// <summary>
    /// The button caches start from the buttons' current interactable values, so the first Update
    /// changes only the buttons that differ from what LevelEditor reports. The rotate cache starts
    /// from the left rotate button.
    /// </summary>
    private void Start() {
        lastButtonStateLeft = buttonLeft.interactable;
        lastButtonStateRight = buttonRight.interactable;
        lastButtonStateForward = buttonForward.interactable;
        lastButtonStateBackward = buttonBackward.interactable;
        lastButtonStateUp = buttonUp.interactable;
        lastButtonStateDown = buttonDown.interactable;
        lastRotateState = buttonRotateLeft.interactable;   
        lastPlacementMode = 0;
        lastObjectRotation = 0;
    }
    private void Update() {
        LevelTile tile = levelEditor.GetTileAtCursor();
        int cursorX = levelEditor.GetCursorX();
        int cursorY = levelEditor.GetCursorY();
        int cursorZ = levelEditor.GetCursorZ();
        // True when the cursor cell is empty for the current mode: no tile in Tile mode, or no
        // object in Object mode. It selects the action icon below.
        bool actionState = (levelEditor.placementMode == PlacementMode.Tile && tile.IsEmpty == true) ||
                           (levelEditor.placementMode == PlacementMode.Object && tile.HasObject == false);
        // Rotation applies only in Object mode and only when an object is already on the tile.
        bool rotateState = levelEditor.placementMode == PlacementMode.Object && tile.HasObject == true;
        bool buttonStateLeft = levelEditor.CanGoLeft();
        bool buttonStateRight = levelEditor.CanGoRight();
        bool buttonStateForward = levelEditor.CanGoForward();
        bool buttonStateBackward = levelEditor.CanGoBackward();
        bool buttonStateUp = levelEditor.CanGoUp();
        bool buttonStateDown = levelEditor.CanGoDown();
        byte placementMode = (byte)levelEditor.placementMode;
        float objectRotation = tile.rotObj;
        // This combined check must run before the Update* calls below, because those calls
        // overwrite the last* fields; placed after them, it would never see a change. The category
        // panel refreshes when the cursor moves or when the action, mode or rotate state changes.
        if (cursorX != lastCursorX || cursorY != lastCursorY || cursorZ != lastCursorZ || actionState != lastActionState || placementMode != lastPlacementMode || rotateState != lastRotateState) {
            uiCategory.UpdateUI(tile);
        }
        if (cursorX != lastCursorX || cursorY != lastCursorY || cursorZ != lastCursorZ) {
            UpdateCoordinates(cursorX, cursorY, cursorZ);
        }
        if (buttonStateLeft != lastButtonStateLeft) {
            // The cache field is passed by ref so one shared helper can store the new state in the
            // matching field.
            UpdateButtonState(buttonLeft, buttonStateLeft, ref lastButtonStateLeft);
        }
        if (buttonStateRight != lastButtonStateRight) {
            UpdateButtonState(buttonRight, buttonStateRight, ref lastButtonStateRight);
        }
        if (buttonStateForward != lastButtonStateForward) {
            UpdateButtonState(buttonForward, buttonStateForward, ref lastButtonStateForward);
        }
        if (buttonStateBackward != lastButtonStateBackward) {
            UpdateButtonState(buttonBackward, buttonStateBackward, ref lastButtonStateBackward);
        }
        if (buttonStateUp != lastButtonStateUp) {
            UpdateButtonState(buttonUp, buttonStateUp, ref lastButtonStateUp);
        }
        if (buttonStateDown != lastButtonStateDown) {
            UpdateButtonState(buttonDown, buttonStateDown, ref lastButtonStateDown);
        }
        if (actionState != lastActionState) {
            UpdateActionButton(actionState);
        }       
        if (placementMode != lastPlacementMode) {
            UpdatePlacementToggles(placementMode);
        }
        if(rotateState != lastRotateState) {
            UpdateRotateButtons(rotateState);
        }
        // The float comparison is exact, so any change at all in the tile's rotObj rewrites the
        // label.
        if(objectRotation != lastObjectRotation) {
            UpdateRotationLabel(objectRotation);
        }      
    }

    public void OnLeftClick() {
        levelEditor.GoLeft();
    }
    public void OnRightClick() {
        levelEditor.GoRight();
    }
    public void OnForwardClick() {
        levelEditor.GoForward();
    }
    public void OnBackwardClick() {
        levelEditor.GoBackward();
    }

    public void OnUpClick() {
        levelEditor.GoUp();
    }
    public void OnDownClick() {
        levelEditor.GoDown();
    }
    public void OnActionClick() {
        levelEditor.Action();
    }
    public void OnRotateLeftClick() {
        levelEditor.RotateLeft();
    }
    public void OnRotateRightClick() {
        levelEditor.RotateRight();
    }

    /// <summary>
    /// The toggle's bool maps true to Tile placement and false to Object placement.
    /// </summary>
    public void OnPlacemenetModeChanged(bool value) {
        levelEditor.SetPlacementMode(value ? PlacementMode.Tile : PlacementMode.Object);
    }
    private void UpdateCoordinates(int cursorX, int cursorY, int cursorZ) {
        // Writes text such as "[3, 0, -2]" and records the cursor, so the label is left alone
        // until the cursor moves again.
        labelCoordinates.text = string.Format(ConstCoordinates, cursorX, cursorY, cursorZ);
        lastCursorX = cursorX;
        lastCursorY = cursorY;
        lastCursorZ = cursorZ;
    }
    private void UpdateButtonState(Button button, bool state, ref bool lastState) {
        button.interactable = state;
        lastState = state;
    }
    private void UpdateActionButton(bool actionState) {
        // Sprite 0 is shown when the cell is empty for the current mode, and sprite 1 otherwise.
        imageAction.sprite = spriteActions[actionState ? 0 : 1];
        lastActionState = actionState;
    }
    private void UpdatePlacementToggles(byte placementMode) {
        // Each toggle is on only when the mode equals its own enum value, compared in byte form.
        toggleTiles.isOn = placementMode == (byte)PlacementMode.Tile;
        toggleObjects.isOn = placementMode == (byte)PlacementMode.Object;
        lastPlacementMode = placementMode;
    }
    private void UpdateRotateButtons(bool rotateState) {
        buttonRotateLeft.interactable = rotateState;
        buttonRotateRight.interactable = rotateState;
        // The label takes the rotate button's normal or disabled color so it matches the state of
        // the rotate buttons.
        labelRotation.color = rotateState ? buttonRotateLeft.colors.normalColor : buttonRotateLeft.colors.disabledColor;
        lastRotateState = rotateState;
    }
    private void UpdateRotationLabel(float objectRotation) {
        // For example, a rotObj of 90 displays as "90°".
        labelRotation.text = objectRotation + ConstDegree;
        lastObjectRotation = objectRotation;
    }

}
