/// <summary>
/// Serializable group of four bytes, each 0–255; LevelTileData keeps an array of them.
/// </summary>
[System.Serializable]
public class Byte4
{
	public byte x;
	public byte y;
	public byte z;
	public byte w;
}
