/*
 * Gives each test a fresh game. The constructor points the data path at a new temporary folder,
 * resets the engine and PlayerPrefs, and seeds Random. It also restores GameManager, IAPManager
 * and BannerAdManager statics to startup values, reaching non-public fields through reflection.
 * Dispose resets the engine again, clears the path variable and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a fresh run of the game: a new save folder, no PlayerPrefs, no objects,
/// and the game's static state as a new process has it.
/// </summary>
public abstract class TestHost : IDisposable
{
    protected readonly string dataPath;

    protected TestHost()
    {
        // A unique folder per test keeps one test's save files out of the next.
        dataPath = Path.Combine(Path.GetTempPath(), "golf-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable(Application.DataPathVariable, dataPath);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // A fixed seed makes outcomes that depend on Random repeat from run to run.
        UnityEngine.Random.InitState(1);
        Application.openedURL = null;
        SetStatic(typeof(GameManager), "initialized", false);
        GameManager.gameData = null;
        GameManager.gameMode = default;
        GameManager.levelJson = null;
        GameManager.firstLaunch = false;
        GameManager.levelStatistics = new LevelStatistics();
        SetStatic(typeof(IAPManager), "m_StoreController", null);
        SetStatic(typeof(IAPManager), "m_StoreExtensionProvider", null);
        SetStatic(typeof(IAPManager), "products", null);
        SetStatic(typeof(IAPManager), "callbackPurchaseAndroid", null);
        ((System.Collections.IDictionary)typeof(IAPManager).GetField("grantedConsumableTransactionIds", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        SetStatic(typeof(BannerAdManager), "actionCount", 0);
        BuddySelector.keyBuddy = PlayerPrefKeys.BuddyId;
        BuddySelector.keySkin = PlayerPrefKeys.SkinId;
        SceneSelector.prevScene = GameManager.SceneMenuHome;
    }

    public void Dispose()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable(Application.DataPathVariable, null);
        // An IOException while deleting is ignored, so cleanup does not fail the test.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        // GetField returns null for an unknown name, so a wrong field name surfaces as an
        // exception here.
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    /// <summary>A scene object with the given components, under an optional parent.</summary>
    protected static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) { go.transform.SetParent(parent, false); }
        foreach (var t in components) { go.AddComponent(t); }
        return go;
    }
}
