/*
 * Serializable editor level holding sizes, cursor, selected object and tiles. GetWorldPos turns a
 * grid cell into a world position.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class LevelEditorData 
{
	public string version;

	public byte selectedObject;
	public Byte3 cursorPos;
	public Byte3 sizeWorld;
	public Vector3 sizeGrid;
	public List<LevelTileData> tiles;

	[System.NonSerialized]
	private Vector3 worldPos;

	public Vector3 GetWorldPos(Byte3 pos)
	{
		// In x and z the cells are centred on the origin. With grid 2 and world 4, cell 0 maps to
		// -3 and cell 3 to 3; y starts at 0 without centring.
		this.worldPos.x = pos.x * this.sizeGrid.x + this.sizeGrid.x / 2f - this.sizeWorld.x * this.sizeGrid.x / 2f;
		this.worldPos.y = pos.y * this.sizeGrid.y;
		this.worldPos.z = pos.z * this.sizeGrid.z + this.sizeGrid.z / 2f - this.sizeWorld.z * this.sizeGrid.z / 2f;

		return worldPos;
	}
}
