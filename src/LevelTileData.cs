/// <summary>
/// Serializable per-tile record stored in LevelEditorData.tiles, made of bytes, flags, floats and
/// arrays.
/// </summary>
[System.Serializable]
public class LevelTileData 
{
	public Byte3 p;

	public byte cid;
	public byte tid;

	public byte oid;
	public bool o;

	public bool b;

	public float rt;
	public float ro;
	
	public byte[] op;
	public Byte4[] n;
}
