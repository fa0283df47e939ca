/*
 * Checks save data and the level rules in GameManager, GameData, LevelData, LevelStatistics and
 * MathUtils. The save tests write and read a file named GameData under
 * Application.persistentDataPath. Between them they show which fields a save keeps and which come
 * back from the built-in level defaults. The remaining tests feed in small hand-made values and
 * check the numbers derived from them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Save data, and the rules of LevelData, LevelStatistics and MathUtils.
/// </summary>
public class BuildTests : TestHost
{
    [Fact]
    public void SaveDataStartsWithDefaultsAndSurvivesAReload()
    {
        // Initialize leaves a fresh game in GameManager.gameData: 50 coins, only Goldie unlocked,
        // and 60 levels with only the first one open.
        GameManager.Initialize();
        GameData data = GameManager.gameData;
        Assert.Equal(50, data.coins);
        Assert.Equal(new[] { (int)BuddyType.Goldie }, data.unlockedBuddies);
        Assert.Equal(60, data.levels.Count);
        Assert.Equal(new[] { 2, 40 }, new[] { data.levels[0].par, (int)data.levels[0].time });
        Assert.Equal(new[] { 5, 100 }, new[] { data.levels[59].par, (int)data.levels[59].time });
        Assert.Equal(LevelState.New, data.levels[0].GetState());
        Assert.All(data.levels.Skip(1), l => Assert.Equal(LevelState.Locked, l.GetState()));
        // The BuddyId + "_3" preference holds 8, which is Goldie's id, as the reload below shows
        // by reading {8, 2} after 2 was added.
        Assert.Equal(8, PlayerPrefs.GetInt(PlayerPrefKeys.BuddyId + "_3"));

        data.coins = 75;
        data.unlockedBuddies.Add(2);
        data.levels[0].isNew = false;
        data.levels[0].bestStrokes = 2;
        data.levels[1].isUnlocked = true;
        data.Save();

        var loaded = new GameData();
        loaded.Load();
        Assert.Equal(75, loaded.coins);
        Assert.Equal(new[] { 8, 2 }, loaded.unlockedBuddies);
        Assert.Equal(LevelState.Unlocked, loaded.levels[0].GetState());
        Assert.Equal(2, loaded.levels[0].bestStrokes);
        Assert.Equal(LevelState.Unlocked, loaded.levels[1].GetState());
        // Par is not written to the save, so this 3 comes from the built-in level table and not
        // from disk.
        Assert.Equal(3, loaded.levels[1].par);

        // Reset deletes the save file, so a new GameData that loads afterwards falls back to the
        // defaults, such as 50 coins.
        loaded.Reset();
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "GameData")));
        var fresh = new GameData();
        fresh.Load();
        Assert.Equal(50, fresh.coins);
    }

    [Fact]
    public void SaveHoldsOnlyProgressAndAShortSaveIsPadded()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "GameData"),
            "{\"coins\":9,\"levels\":[{\"isUnlocked\":true,\"bestStrokes\":4,\"id\":33,\"par\":9}]}");
        var data = new GameData();
        data.Load();
        Assert.Equal(60, data.levels.Count);
        // The loaded level keeps bestStrokes 4 but takes id 0 from its position and par 2 from the
        // defaults, ignoring 33 and 9. The 59 missing levels are padded from the defaults, so
        // level 1 stays Locked.
        Assert.Equal(new[] { 0, 2, 4 }, new[] { data.levels[0].id, data.levels[0].par, data.levels[0].bestStrokes });
        Assert.Equal(LevelState.Locked, data.levels[1].GetState());
        data.Save();
        string json = File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData"));
        Assert.DoesNotContain("\"par\"", json);
        Assert.DoesNotContain("fileName", json);
    }

    [Theory]
    [InlineData(0, 0, -3)]
    [InlineData(1, 3, -2)]
    [InlineData(3, 3, 0)]
    [InlineData(5, 2, 2)]
    [InlineData(6, 1, 3)]
    public void StarsFollowTheScoreAgainstPar(int strokes, int stars, int score)
    {
        // With par 3, the score is strokes minus par (1 gives -2, 6 gives 3). Stars: 0 strokes
        // gives 0, at or under par gives 3, 5 strokes gives 2 and 6 strokes gives 1.
        var level = new LevelData { par = 3 };
        Assert.Equal(stars, level.GetStars(strokes));
        Assert.Equal(score, level.GetScore(strokes));
    }

    [Fact]
    public void LevelStateComesFromUnlockedAndNew()
    {
        // isNew alone does not unlock a level: it stays Locked until isUnlocked is set, and reads
        // New only when both flags are set.
        Assert.Equal(LevelState.Locked, new LevelData { isNew = true }.GetState());
        Assert.Equal(LevelState.Unlocked, new LevelData { isUnlocked = true }.GetState());
        Assert.Equal(LevelState.New, new LevelData { isUnlocked = true, isNew = true }.GetState());
    }

    [Fact]
    public void StatisticsGiveBestTotalsAndAStableRanking()
    {
        var stats = new LevelStatistics();
        // Strokes {4, 2, 4}, coins 1 to 3 and falls 0 to 2 give totals of 10, 6 and 3 and a best
        // of 2.
        stats.Reset(3);
        int[] strokes = { 4, 2, 4 };
        for (int i = 0; i < 3; i++)
        {
            stats.players[i].strokes = strokes[i];
            stats.players[i].coins = i + 1;
            stats.players[i].falls = i;
        }
        Assert.Equal(2, stats.GetBestStroke());
        Assert.Equal(10, stats.GetTotalStrokes());
        Assert.Equal(6, stats.GetTotalCoins());
        Assert.Equal(3, stats.GetTotalFalls());
        // Players are ordered by fewest strokes, and the two on 4 keep their order, player 0
        // before player 2.
        var ordered = stats.GetOrderedPlayers();
        Assert.Same(stats.players[1], ordered[0]);
        Assert.Same(stats.players[0], ordered[1]);
        Assert.Same(stats.players[2], ordered[2]);
    }

    [Fact]
    public void SubmeshIsFoundForItsTriangleAndMinusOneOtherwise()
    {
        // Submesh 0 holds the triangle (0, 1, 2) and submesh 1 holds (2, 3, 0) and (3, 4, 0).
        var mesh = new Mesh();
        mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
        mesh.SetTriangles(new[] { 2, 3, 0, 3, 4, 0 }, 1);
        var cached = new CachedMesh(mesh);
        // Of the three triangles, index 0 lies in submesh 0 and index 2 in submesh 1. Index 3 is
        // past the last triangle and gives -1, as does a submesh list that holds none of the
        // mesh's triangles.
        Assert.Equal(0, MathUtils.FindSubmeshForTriangleIndex(cached.triangles, cached.subMeshTris, 0));
        Assert.Equal(1, MathUtils.FindSubmeshForTriangleIndex(cached.triangles, cached.subMeshTris, 2));
        Assert.Equal(-1, MathUtils.FindSubmeshForTriangleIndex(cached.triangles, cached.subMeshTris, 3));
        Assert.Equal(-1, MathUtils.FindSubmeshForTriangleIndex(cached.triangles, new[] { new[] { 9, 9, 9 } }, 1));
    }
}
