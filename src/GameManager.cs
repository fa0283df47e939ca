/*
 * Holds game-wide static state (scene name constants, loaded game data, current mode, level
 * statistics and level JSON) and performs one-time startup in Initialize. Initialize applies
 * frame-rate, touch and screen-sleep settings and writes defaults for any missing PlayerPrefs
 * keys. It then creates and loads GameData before starting purchasing and video ads. The
 * initialized flag is set only after every step finishes, so a call that throws partway leaves it
 * false and a later call repeats the whole sequence; the HasKey guards make the preference step
 * harmless to repeat.
 */
using UnityEngine;

/// <summary>
/// Class for managing game data, modes and etc.
/// </summary>
public class GameManager
{
	// Constants
	public static readonly string VersionGame = "1.1";
	public static readonly string VersionEditor = "1.0";
	public static readonly string SceneMenuHome = "MenuHome";
	public static readonly string SceneMeneBuddies = "MeneBuddies";
	public static readonly string SceneMenuLevels = "MenuLevels";
	public static readonly string SceneMenuLobby = "MenuLobby";
	public static readonly string SceneLevel = "Level";
	public static readonly string SceneLevelShared = "LevelShared";
	public static readonly string SceneLevelEditor = "LevelEditor";
	public static readonly string SceneLevelLoader = "LevelLoader";
	public static readonly string SceneLevelComplete = "LevelComplete";
	public static readonly string SceneLevelFail = "LevelFail";
    
	// Static
    public static GameData gameData;
	public static GameMode gameMode;
    /// <summary>
    /// Created when the class is first used, unlike gameData, which stays null until Initialize
    /// runs.
    /// </summary>
    public static LevelStatistics levelStatistics = new LevelStatistics();
	public static string levelJson;
	public static bool firstLaunch = false;

	// State
	private static bool initialized = false;

	/// <summary>
	/// Initialize the instance.
	/// </summary>
	public static void Initialize()
	{
		// Check
		if (initialized)
		{
			// Later calls return here, so settings, preference defaults, data loading and purchase
			// and ad setup run only once after a successful startup.
			return;
		}

		// Settings
		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = true;
		// Touches are not also reported as mouse events, so input code has to read touches
		// directly.
		Input.simulateMouseWithTouches = false;
		// Keeps the device screen from dimming or locking while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Player prefs check
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.ImageEffectsOn)) { PlayerPrefs.SetInt(PlayerPrefKeys.ImageEffectsOn, 0); }
		// Each HasKey check writes a default only for a missing key, so values the player has
		// changed survive every launch.
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.MusicOn)) { PlayerPrefs.SetInt(PlayerPrefKeys.MusicOn, 1); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.SoundOn)) { PlayerPrefs.SetInt(PlayerPrefKeys.SoundOn, 1); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.BuddyId)) { PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId, (int)BuddyType.Goldie); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.SkinId)) { PlayerPrefs.SetInt(PlayerPrefKeys.SkinId, 0); }
		// The four numbered buddy slots copy the current BuddyId value, so this must come after
		// the BuddyId default above; on a fresh install each slot starts as BuddyType.Goldie with
		// skin 0.
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.BuddyId1)) { PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId1, PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId)); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.SkinId1)) { PlayerPrefs.SetInt(PlayerPrefKeys.SkinId1, 0); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.BuddyId2)) { PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId2, PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId)); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.SkinId2)) { PlayerPrefs.SetInt(PlayerPrefKeys.SkinId2, 0); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.BuddyId3)) { PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId3, PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId)); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.SkinId3)) { PlayerPrefs.SetInt(PlayerPrefKeys.SkinId3, 0); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.BuddyId4)) { PlayerPrefs.SetInt(PlayerPrefKeys.BuddyId4, PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId)); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.SkinId4)) { PlayerPrefs.SetInt(PlayerPrefKeys.SkinId4, 0); }
		// A fresh install starts with a BuddyCount of 2.
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.BuddyCount)) { PlayerPrefs.SetInt(PlayerPrefKeys.BuddyCount, 2); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.Rated)) { PlayerPrefs.SetInt(PlayerPrefKeys.Rated, 0); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.RatingOpens)) { PlayerPrefs.SetInt(PlayerPrefKeys.RatingOpens, 0); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.RatingActions)) { PlayerPrefs.SetInt(PlayerPrefKeys.RatingActions, 0); }
		if (!PlayerPrefs.HasKey(PlayerPrefKeys.SelectedLevel)) { PlayerPrefs.SetInt(PlayerPrefKeys.SelectedLevel, 0); }

		// Create data
		gameData = new GameData();
		// Cache data
		gameData.Load();

		// Purchasing
		IAPManager.InitializePurchasing ();

		// Ad video
		VideoAdManager.Initialize();

		// Mark initialized
		initialized = true;
	}
}
