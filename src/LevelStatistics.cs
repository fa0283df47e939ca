/*
 * Tracks per-player counters and elapsed time for one level run. Reset replaces all players with
 * fresh PlayerData, and the getters combine them with LINQ. The constructor starts with one
 * player.
 */
using System.Linq;
using System.Collections.Generic;


public class LevelStatistics 
{
	public PlayerData[] players;
	public float elapsedTime;

	public LevelStatistics()
	{
		Reset(1);
	}

	public void Reset(int count)
	{
		this.elapsedTime = 0;
		players = new PlayerData[count];
		
		for (int i = 0; i < players.Length; i++) 
		{
			players[i] = new PlayerData();
		}
	}

	public int GetBestStroke()
	{
		// Min throws on an empty array, such as after Reset(0).
		return this.players.Min(p => p.strokes);
	}

	public int GetTotalStrokes()
	{
		return this.players.Sum(p => p.strokes);
	}

	public int GetTotalCoins()
	{
		return this.players.Sum(p => p.coins);
	}

	public int GetTotalFalls()
	{
		return this.players.Sum(p => p.falls);
	}

	public List<PlayerData> GetOrderedPlayers()
	{
		return this.players.OrderBy(p => p.strokes).ToList();
	}
}
