/*
 * Menu overlay for the level editor. While it is enabled, it pauses the LevelEditor found in the
 * scene. Its buttons go home, test the level by handing its saved JSON to the loader scene through
 * GameManager.levelJson, or save to and load from "TestLevel.json".
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class CanvasEditorMenu : MonoBehaviour {
    private LevelEditor levelEditor;
    private void Awake() {
        // Awake runs before OnEnable on the same object, so the editor is already found when Pause
        // is called.
        levelEditor = FindObjectOfType<LevelEditor>();
    }
    private void OnEnable() {
        levelEditor.Pause();
    }
    private void OnDisable() {
       levelEditor.Resume();
    }

    public void OnMenuClick() {
        SceneManager.LoadScene(GameManager.SceneMenuHome, LoadSceneMode.Single);
    }
    public void OnTestClick() {
        GameManager.levelJson = levelEditor.Save();
        SceneManager.LoadScene(GameManager.SceneLevelLoader, LoadSceneMode.Single);
    }
    public void OnSaveClick() {
        FileManager.SaveFile("TestLevel.json", levelEditor.Save());
    }
    public void OnLoadClick() {
        levelEditor.Load(FileManager.LoadFile("TestLevel.json"));
    }
}
