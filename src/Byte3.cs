/// <summary>
/// Serializable group of three bytes, each 0–255, used for grid cursor, sizes and tile fields.
/// </summary>
[System.Serializable]
public class Byte3 
{
	public byte x;
	public byte y;
	public byte z;
}
