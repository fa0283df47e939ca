using UnityEngine;

/// <summary>
/// Builds the level laid out in the editor (GameManager.levelJson) and hands its tee and hole to
/// the GameController before it starts.
/// </summary>
public class LevelLoader : MonoBehaviour
{
    public LevelEditorInventory inventory;
    public GameController gameController;
    /// <summary>
    /// The inventory's objects that stand for the tee and the hole.
    /// </summary>
    public LevelEditorObject tee;
    public LevelEditorObject hole;

    #region Monobehaviour
    private void Awake()
    {
        LevelEditorData data = JsonUtility.FromJson<LevelEditorData>(GameManager.levelJson);
        for (int i = 0; i < data.tiles.Count; i++)
        {
            LevelTileData tile = data.tiles[i];
            Vector3 position = data.GetWorldPos(tile.p);
            if (tile.cid != (byte)TileType.Empty)
            {
                Spawn(inventory.GetCategory(tile.cid).GetItem(tile.tid), position, tile.rt);
            }
            if (tile.o)
            {
                LevelEditorObject item = inventory.GetObject(tile.oid);
                GameObject placed = Spawn(item, position, tile.ro);
                if (item == tee) { gameController.tee = placed.transform; }
                else if (item == hole) { gameController.flag = placed.GetComponentInChildren<FlagController>(); }
            }
        }
    }
    #endregion

    private GameObject Spawn(LevelEditorItem item, Vector3 position, float rotation)
    {
        GameObject placed = Instantiate(item.prefab, position, Quaternion.Euler(0, rotation, 0), transform);
        placed.name = item.prefab.name;
        return placed;
    }
}
