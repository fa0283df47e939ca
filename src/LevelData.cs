/*
 * Saves one level's best and total results plus its unlock flags. id, par and time are not
 * serialized and are refilled by GameData after each load. GetStars grades a stroke count against
 * par, and GetState maps the flags to a LevelState.
 */
using UnityEngine;


[System.Serializable]
public class LevelData
{
	#region Serialized fields
	public float bestTime;
	public int bestStrokes;
	public int totalStrokes;
	public int totalFalls;

	public bool isUnlocked;
	public bool isNew;
	#endregion

	#region Non-serialized fields
	[System.NonSerialized]
	public int id;

	[System.NonSerialized]
	public int par;

	[System.NonSerialized]
	public float time;
	#endregion

	#region Public methods
	public int GetStars(int strokes)
	{
		if( strokes <= 0 ) return 0;

		int score = GetScore(strokes);

		// With par 3: 3 or fewer strokes give 3 stars, 4–5 give 2, 6 or more give 1, and 0 strokes
		// give 0.
		if( score <= 0 ) return 3;
		else if( score > 0 && score <= 2 ) return 2;

		return 1;
	}

	public int GetScore(int strokes)
	{
		return strokes - par;
	}

	public LevelState GetState()
	{
		if( this.isUnlocked )
		{
			return this.isNew ? LevelState.New : LevelState.Unlocked;
		}
		else
		{	
			return LevelState.Locked;
		}
	}
	#endregion
}
