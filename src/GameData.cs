/*
 * Holds the player's progress and stores it as JSON through FileManager under one fixed file name.
 * Load reads the file, or uses a built-in starting profile when nothing is stored, and overwrites
 * this object's fields. It then calls Initialize, which pads the level list to 60 entries and sets
 * each level's id, par and time. Those values are not serialized, so they must be rebuilt after
 * every load. Save writes only coins, unlocked buddies and each level's serialized fields.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class GameData
{
	#region Serialized fields
	public int coins;
	public List<int> unlockedBuddies;
	public List<LevelData> levels;
	#endregion

	#region Non-serialized fields
	[System.NonSerialized]
	private readonly string fileName = "GameData";

	[System.NonSerialized]
	private readonly int levelCount = 60;
	#endregion

	#region Public methods
	public void Save()
	{
		// false gives compact JSON; NonSerialized fields here and in LevelData are left out.
		string json = JsonUtility.ToJson(this, false);
		FileManager.SaveFile(fileName, json);
	}

	public void Load()
	{
		string json = FileManager.LoadFile(fileName);

		if( string.IsNullOrEmpty(json) ) 
		{
			// The starting profile has 50 coins, one unlocked buddy entry and a single level
			// marked unlocked and new. Initialize then appends 59 levels with default, false
			// flags.
			json = "{\"coins\":50,\"unlockedBuddies\":[8],\"levels\":[{\"isUnlocked\":true,\"isNew\":true}]}";
		}

		// Only fields present in the JSON are replaced; fields absent from it keep their current
		// values.
		JsonUtility.FromJsonOverwrite(json, this);
		Initialize();
	}

	public void Reset()
	{
		// Only the stored file is removed. This instance keeps its values until Load runs again,
		// and that Load then starts from the starting profile.
		FileManager.DeleteFile(fileName);
	}
	#endregion

	#region Private methods
	private void Initialize()
	{
		// Shorter or missing lists are padded at the end with new levels, while a list longer than
		// 60 is kept as is.
		if( levels == null || levels.Count < levelCount ) 
		{
			if( levels == null ) levels = new List<LevelData>(levelCount);

			int missing = levelCount - levels.Count;

			for (int i = 0; i < missing; i++) 
			{
				levels.Add(new LevelData());
			}
		}

		// In every entry, time equals par × 20: par 2 gives 40, par 3 gives 60, par 12 gives 240.
		levels[0].id = 0;
		levels[0].par = 2;
		levels[0].time = 40f;

		levels[1].id = 1;
		levels[1].par = 3;
		levels[1].time = 60f;

		levels[2].id = 2;
		levels[2].par = 3;
		levels[2].time = 60f;

		levels[3].id = 3;
		levels[3].par = 3;
		levels[3].time = 60f;

		levels[4].id = 4;
		levels[4].par = 5;
		levels[4].time = 100f;

		levels[5].id = 5;
		levels[5].par = 3;
		levels[5].time = 60f;

		levels[6].id = 6;
		levels[6].par = 3;
		levels[6].time = 60f;

		levels[7].id = 7;
		levels[7].par = 3;
		levels[7].time = 60f;

		levels[8].id = 8;
		levels[8].par = 5;
		levels[8].time = 100f;

		levels[9].id = 9;
		levels[9].par = 7;
		levels[9].time = 140f;

		levels[10].id = 10;
		levels[10].par = 4;
		levels[10].time = 80f;

		levels[11].id = 11;
		levels[11].par = 2;
		levels[11].time = 40f;

		levels[12].id = 12;
		levels[12].par = 3;
		levels[12].time = 60f;

		levels[13].id = 13;
		levels[13].par = 2;
		levels[13].time = 40f;

		levels[14].id = 14;
		levels[14].par = 6;
		levels[14].time = 120f;

		levels[15].id = 15;
		levels[15].par = 5;
		levels[15].time = 100f;

		levels[16].id = 16;
		levels[16].par = 4;
		levels[16].time = 80f;

		levels[17].id = 17;
		levels[17].par = 3;
		levels[17].time = 60f;

		levels[18].id = 18;
		levels[18].par = 2;
		levels[18].time = 40f;

		levels[19].id = 19;
		levels[19].par = 2;
		levels[19].time = 40f;

		levels[20].id = 20;
		levels[20].par = 4;
		levels[20].time = 80f;

		levels[21].id = 21;
		levels[21].par = 5;
		levels[21].time = 100f;

		levels[22].id = 22;
		levels[22].par = 3;
		levels[22].time = 60f;

		levels[23].id = 23;
		levels[23].par = 4;
		levels[23].time = 80f;

		levels[24].id = 24;
		levels[24].par = 3;
		levels[24].time = 60f;

		levels[25].id = 25;
		levels[25].par = 8;
		levels[25].time = 160f;

		levels[26].id = 26;
		levels[26].par = 9;
		levels[26].time = 180f;

		levels[27].id = 27;
		levels[27].par = 3;
		levels[27].time = 60f;

		levels[28].id = 28;
		levels[28].par = 6;
		levels[28].time = 120f;

		levels[29].id = 29;
		levels[29].par = 8;
		levels[29].time = 160f;

		levels[30].id = 30;
		levels[30].par = 7;
		levels[30].time = 140f;

		levels[31].id = 31;
		levels[31].par = 6;
		levels[31].time = 120f;

		levels[32].id = 32;
		levels[32].par = 12;
		levels[32].time = 240f;

		levels[33].id = 33;
		levels[33].par = 10;
		levels[33].time = 200f;

		levels[34].id = 34;
		levels[34].par = 7;
		levels[34].time = 140f;

		levels[35].id = 35;
		levels[35].par = 11;
		levels[35].time = 220f;

		levels[36].id = 36;
		levels[36].par = 5;
		levels[36].time = 100f;

		levels[37].id = 37;
		levels[37].par = 5;
		levels[37].time = 100f;

		levels[38].id = 38;
		levels[38].par = 7;
		levels[38].time = 140f;

		levels[39].id = 39;
		levels[39].par = 6;
		levels[39].time = 120f;

		levels[40].id = 40;
		levels[40].par = 3;
		levels[40].time = 60f;

		levels[41].id = 41;
		levels[41].par = 6;
		levels[41].time = 120f;

		levels[42].id = 42;
		levels[42].par = 10;
		levels[42].time = 200f;

		levels[43].id = 43;
		levels[43].par = 10;
		levels[43].time = 200f;

		levels[44].id = 44;
		levels[44].par = 6;
		levels[44].time = 120f;

		levels[45].id = 45;
		levels[45].par = 8;
		levels[45].time = 160f;

		levels[46].id = 46;
		levels[46].par = 8;
		levels[46].time = 160f;

		levels[47].id = 47;
		levels[47].par = 6;
		levels[47].time = 120f;

		levels[48].id = 48;
		levels[48].par = 9;
		levels[48].time = 180f;

		levels[49].id = 49;
		levels[49].par = 6;
		levels[49].time = 120f;

		levels[50].id = 50;
		levels[50].par = 4;
		levels[50].time = 80f;

		levels[51].id = 51;
		levels[51].par = 10;
		levels[51].time = 200f;

		levels[52].id = 52;
		levels[52].par = 8;
		levels[52].time = 160f;

		levels[53].id = 53;
		levels[53].par = 7;
		levels[53].time = 140f;

		levels[54].id = 54;
		levels[54].par = 7;
		levels[54].time = 140f;

		levels[55].id = 55;
		levels[55].par = 5;
		levels[55].time = 100f;

		levels[56].id = 56;
		levels[56].par = 9;
		levels[56].time = 180f;

		levels[57].id = 57;
		levels[57].par = 6;
		levels[57].time = 120f;

		levels[58].id = 58;
		levels[58].par = 8;
		levels[58].time = 160f;

		levels[59].id = 59;
		levels[59].par = 5;
		levels[59].time = 100f;
	}
	#endregion
}
