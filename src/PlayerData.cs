/// <summary>
/// Counters for one player in a level run, summed by LevelStatistics; Reset zeroes them.
/// </summary>
public class PlayerData 
{
	public int strokes;
	public int coins;
	public int falls;

	public void Reset()
	{
		this.strokes = 0;
		this.coins = 0;
		this.falls = 0;
	}
}
