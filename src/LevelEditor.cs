/*
 * Runs a grid level editor: Awake builds a sizeY by sizeX by sizeZ array of LevelTile cells, and
 * each frame Update turns one key press into a cursor move, a rotation, a mode change or an
 * Action. Action toggles a tile or an object at the cursor. Placing or deleting a tile reshapes
 * nearby cells through PlaceTile and UpdateNeighbours, and ReplaceTile rechecks any object
 * standing on a changed tile. Per-object limits are counted in LevelEditorObject, so object spawns
 * and deletes go through PlaceObject and DeleteObject to keep the counts right. Save and Load turn
 * the non-empty cells, the cursor and the selection into JSON and back.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelEditor : MonoBehaviour {
  /// <summary>
  /// Slot count of every neighbour array: 8 around the tile on its own layer, plus 5 (the cell
  /// straight above or below and its four side cells) on each of the layers at +1, +2, -1 and -2.
  /// </summary>
  private const int NeighbourCount = 28;

  [Header("Indicators")]
  public Transform grid;
  public Transform tile;

  [Header("Placement")]
  public LevelEditorInventory inventory;
  public PlacementMode placementMode;

  [Header("Visuals")]
  public Material[] originalMaterials;
  public Material[] replacementMaterials;

  private FollowCamera followCamera;
  /// <summary>
  /// Indexed as [y][x][z], with the layer first; every loop and lookup in this class uses that
  /// order.
  /// </summary>
  private LevelTile[][][] tiles;
  /// <summary>
  /// Built in Awake from the two material arrays by index; ReplaceMaterials looks every shared
  /// material up here.
  /// </summary>
  private Dictionary<Material, Material> materialMap;
  private Vector3 cursorPos;
  private Vector3 gridPos;
  private int cursorX;
  private int cursorY;
  private int cursorZ;
  /// <summary>
  /// Object slot that Action places in object mode; saved and restored with the level.
  /// </summary>
  private int objectIndex;
  /// <summary>
  /// While true, Update ignores all keys; the public methods still work.
  /// </summary>
  private bool paused;

  [Header("Dimensions")]
  public int sizeX = 10;
  public int sizeY = 10;
  public int sizeZ = 10;
  public Vector3 gridSize = Vector3.one;

  [Header("Input")]
  public KeyCode keyLeft = KeyCode.LeftArrow;
  public KeyCode keyRight = KeyCode.RightArrow;
  public KeyCode keyForward = KeyCode.UpArrow;
  public KeyCode keyBackward = KeyCode.DownArrow;
  public KeyCode keyUp = KeyCode.W;
  public KeyCode keyDown = KeyCode.S;
  public KeyCode keyRotateLeft = KeyCode.A;
  public KeyCode keyRotateRight = KeyCode.D;
  public KeyCode keyTiles = KeyCode.Q;
  public KeyCode keyObjects = KeyCode.E;
  public KeyCode keyAction = KeyCode.Space;

  private void Awake() {
    followCamera = Camera.main.GetComponent<FollowCamera>();

    // originalMaterials must not repeat a material, because Dictionary.Add throws on a duplicate
    // key, and replacementMaterials needs at least as many entries.
    materialMap = new Dictionary<Material, Material>(originalMaterials.Length);
    for (int i = 0; i < originalMaterials.Length; i++) {
      materialMap.Add(originalMaterials[i], replacementMaterials[i]);
    }

    // The grid's local x and y take the full world width and depth, and its texture repeats once
    // per cell.
    grid.localScale = new Vector3(gridSize.x * sizeX, gridSize.z * sizeZ);
    Renderer gridRenderer = grid.GetComponent<Renderer>();
    if (gridRenderer != null) {
      gridRenderer.sharedMaterial.mainTextureScale = new Vector2(sizeX, sizeZ);
    }

    tile.localScale = new Vector3(gridSize.x + 0.01f, gridSize.y + 0.01f, gridSize.z + 0.01f);

    // Every cell gets a LevelTile up front, so lookups by index never find null inside the bounds.
    tiles = new LevelTile[sizeY][][];
    for (int y = 0; y < sizeY; y++) {
      tiles[y] = new LevelTile[sizeX][];
      for (int x = 0; x < sizeX; x++) {
        tiles[y][x] = new LevelTile[sizeZ];
        for (int z = 0; z < sizeZ; z++) {
          tiles[y][x][z] = new LevelTile(y, x, z);
        }
      }
    }

    // The cursor starts on the bottom layer at the middle cell; with sizeX = 10 it starts at x =
    // 5.
    cursorX = sizeX / 2;
    cursorY = 0;
    cursorZ = sizeZ / 2;
    objectIndex = 0;

    followCamera.SetTarget(tile);
    UpdateCursor();
    UpdateGrid();
  }

  private void Update() {
    if (paused) {
      return;
    }

    if (Input.GetKeyDown(keyLeft) && CanGoLeft()) {
      GoLeft();
    } else if (Input.GetKeyDown(keyRight) && CanGoRight()) {
      GoRight();
    } else if (Input.GetKeyDown(keyForward) && CanGoForward()) {
      GoForward();
    } else if (Input.GetKeyDown(keyBackward) && CanGoBackward()) {
      GoBackward();
    } else if (Input.GetKeyDown(keyUp) && CanGoUp()) {
      GoUp();
    } else if (Input.GetKeyDown(keyDown) && CanGoDown()) {
      GoDown();
    } else if (Input.GetKeyDown(keyRotateLeft) && CanRotate()) {
      RotateLeft();
    } else if (Input.GetKeyDown(keyRotateRight) && CanRotate()) {
      RotateRight();
    } else if (Input.GetKeyDown(keyTiles)) {
      SetPlacementMode(PlacementMode.Tile);
    } else if (Input.GetKeyDown(keyObjects)) {
      SetPlacementMode(PlacementMode.Object);
    } else if (Input.GetKeyDown(keyAction)) {
      Action();
    }
  }

  public void Pause() {
    paused = true;
  }

  public void Resume() {
    paused = false;
  }

  public void Action() {
    LevelTile current = GetTileAtCursor();
    switch (placementMode) {
      // In tile mode the key toggles: an empty cell gets a tile, a filled one loses it.
      case PlacementMode.Tile:
        if (current.IsEmpty) {
          PlaceTile(current, false);
        } else {
          DeleteTile(current);
        }
        break;
      case PlacementMode.Object:
        // In object mode an existing object is removed; otherwise the selected objectIndex is
        // placed, if its rules allow.
        if (current.HasObject) {
          DeleteObject(current, current.idObj);
        } else {
          PlaceObject(current, objectIndex);
        }
        break;
    }
  }

  public int GetCursorX() {
    return cursorX;
  }

  public int GetCursorY() {
    return cursorY;
  }

  public int GetCursorZ() {
    return cursorZ;
  }

  public bool CanGoRight() {
    return cursorX < sizeX - 1;
  }

  public bool CanGoLeft() {
    return cursorX > 0;
  }

  public bool CanGoUp() {
    return cursorY < sizeY - 1;
  }

  public bool CanGoDown() {
    return cursorY > 0;
  }

  public bool CanGoForward() {
    return cursorZ < sizeZ - 1;
  }

  public bool CanGoBackward() {
    return cursorZ > 0;
  }

  public bool CanRotate() {
    return placementMode == PlacementMode.Object;
  }

  public void GoRight() {
    cursorX++;
    UpdateCursor();
  }

  public void GoLeft() {
    cursorX--;
    UpdateCursor();
  }

  public void GoUp() {
    cursorY++;
    UpdateCursor();
    UpdateGrid();
  }

  public void GoDown() {
    cursorY--;
    UpdateCursor();
    UpdateGrid();
  }

  public void GoForward() {
    cursorZ++;
    UpdateCursor();
  }

  public void GoBackward() {
    cursorZ--;
    UpdateCursor();
  }

  public void RotateLeft() {
    LevelTile current = GetTileAtCursor();
    if (current.HasObject) {
      // Adding 360 keeps the result non-negative, because C# % keeps the sign of the left operand:
      // 0 turns to (360 + 0 - 90) % 360 = 270.
      float rotation = (360f + current.rotObj - 90f) % 360f;
      current.RotateObject(rotation);
    }
  }

  public void RotateRight() {
    LevelTile current = GetTileAtCursor();
    if (current.HasObject) {
      // 270 turns to (360 + 270 + 90) % 360 = 0.
      float rotation = (360f + current.rotObj + 90f) % 360f;
      current.RotateObject(rotation);
    }
  }

  public void SetPlacementMode(PlacementMode placementMode) {
    this.placementMode = placementMode;
  }

  public void ReplaceTile(LevelTile tile, TileType tileType, float tileRot, int itemIndex) {
    // The category is picked by the integer value of tileType, so the inventory's category list
    // must follow the TileType order.
    LevelEditorCategory category = inventory.categories[(int)tileType];
    if (!category.HasItems()) {
      return;
    }

    GameObject prefab = category.GetItem(itemIndex).prefab;
    Vector3 position = new Vector3(GetWorldX(tile.posX), GetWorldY(tile.posY), GetWorldZ(tile.posZ));
    tile.SpawnTile(tileType, transform, prefab, position, tileRot, itemIndex);

    if (tile.objTile != null) {
      ReplaceMaterials(tile.objTile);
    }

    // A tile swap can leave an existing object on ground it no longer accepts. The object is
    // rechecked here and removed if it fails.
    if (tile.HasObject) {
      LevelEditorObject placed = inventory.GetObject(tile.idObj);
      // The object itself does not count against its own limit here.
      placed.DecreaseCount();
      // With quantity 1 and one instance placed, the count check alone would fail; dropping to 0
      // first tests only the tile rules, and the count is then put back.
      bool valid = placed.CanBePlacedOn(tile);
      placed.IncreaseCount();
      if (!valid) {
        DeleteObject(tile, tile.idObj);
      }
    }
  }

  public LevelTile GetTileAtCursor() {
    return tiles[cursorY][cursorX][cursorZ];
  }

  public void SetObjectIndex(int objectIndex) {
    this.objectIndex = objectIndex;
  }

  public string Save() {
    LevelEditorData data = new LevelEditorData();
    data.version = GameManager.VersionEditor;
    // All sizes and cursor coordinates are stored as bytes, so they must stay within 0 to 255.
    data.selectedObject = (byte)objectIndex;
    data.cursorPos = new Byte3 { x = (byte)cursorX, y = (byte)cursorY, z = (byte)cursorZ };
    data.sizeWorld = new Byte3 { x = (byte)sizeX, y = (byte)sizeY, z = (byte)sizeZ };
    data.sizeGrid = gridSize;
    data.tiles = new List<LevelTileData>();

    // Cells whose Save returns null are left out, so the JSON lists only the cells that have
    // content.
    for (int y = 0; y < sizeY; y++) {
      for (int x = 0; x < sizeX; x++) {
        for (int z = 0; z < sizeZ; z++) {
          LevelTileData tileData = tiles[y][x][z].Save();
          if (tileData != null) {
            data.tiles.Add(tileData);
          }
        }
      }
    }

    return JsonUtility.ToJson(data, false);
  }

  public void Load(string json) {
    LevelEditorData data = JsonUtility.FromJson<LevelEditorData>(json);
    if (data == null) {
      return;
    }

    // Every cell and every object count is reset before rebuilding, so loading replaces the level
    // instead of merging into it.
    Clear();

    for (int i = 0; i < data.tiles.Count; i++) {
      LevelTileData tileData = data.tiles[i];

      LevelTile[] neighbours = null;
      // Each saved link puts the cell at (x, y, z) into neighbour slot w, so cached neighbour
      // arrays come back without recomputing them.
      if (tileData.n != null && tileData.n.Length > 0) {
        neighbours = new LevelTile[NeighbourCount];
        for (int j = 0; j < tileData.n.Length; j++) {
          Byte4 link = tileData.n[j];
          neighbours[link.w] = tiles[link.y][link.x][link.z];
        }
      }

      LevelTile loaded = tiles[tileData.p.y][tileData.p.x][tileData.p.z];
      loaded.Load(tileData, neighbours);

      TileType tileType = (TileType)tileData.cid;
      // A cid equal to the default TileType spawns no tile. Otherwise the tile is spawned with the
      // type and rotation the cell holds after Load, and the saved item index tid.
      if (tileType != default(TileType)) {
        ReplaceTile(loaded, loaded.type, loaded.rotTile, tileData.tid);
      }

      if (tileData.o) {
        // Objects go through PlaceObject, so the placement rules apply again and the instance
        // counts rebuild from zero.
        PlaceObject(loaded, tileData.oid);
      }
    }

    objectIndex = data.selectedObject;
    cursorX = data.cursorPos.x;
    cursorY = data.cursorPos.y;
    cursorZ = data.cursorPos.z;

    UpdateCursor();
    UpdateGrid();
  }

  public void Clear() {
    for (int y = 0; y < sizeY; y++) {
      for (int x = 0; x < sizeX; x++) {
        for (int z = 0; z < sizeZ; z++) {
          tiles[y][x][z].Clear();
        }
      }
    }

    for (int i = 0; i < inventory.objects.Count; i++) {
      inventory.objects[i].Clear();
    }
  }

  private void PlaceTile(LevelTile tile, bool isNeighbor) {
    // Blocked cells are never changed, and that also stops the ripple from neighbours.
    if (tile.IsBlocked) {
      return;
    }

    float bestRotation;
    TileType bestType;
    // The neighbours are fetched before the cell changes, so the array is cached for later calls.
    LevelTile[] neighbours = GetTileNeighbours(tile);
    tile.CalculateBestTileType(isNeighbor, out bestType, out bestRotation);

    // If the best type and rotation already match, nothing happens. This is what ends the ripple
    // that UpdateNeighbours starts, because unchanged cells do not recurse further.
    if (tile.type == bestType && Mathf.Approximately(bestRotation, tile.rotTile)) {
      return;
    }

    // A change of rotation alone does not update the neighbours; only a change of type spreads
    // outward.
    if (tile.type == bestType) {
      tile.RotateTile(bestRotation);
    } else {
      ReplaceTile(tile, bestType, bestRotation, 0);
      UpdateNeighbours(neighbours);
    }
  }

  private void DeleteTile(LevelTile tile) {
    tile.DeleteTile();
    LevelTile[] neighbours = GetTileNeighbours(tile);
    UpdateNeighbours(neighbours);
  }

  private void PlaceObject(LevelTile tile, int objectIndex) {
    LevelEditorObject editorObject = inventory.GetObject(objectIndex);
    if (!editorObject.CanBePlacedOn(tile)) {
      return;
    }

    // The count goes up before the spawn; DeleteObject lowers it again.
    editorObject.IncreaseCount();

    GameObject prefab = editorObject.prefab;
    Vector3 position = new Vector3(GetWorldX(tile.posX), GetWorldY(tile.posY), GetWorldZ(tile.posZ));
    // The object keeps the cell's stored object rotation, so RotateLeft and RotateRight settings
    // carry over.
    tile.SpawnObject(transform, prefab, position, tile.rotObj, objectIndex);

    // Only static objects get the material swap.
    if (tile.objObj != null && tile.objObj.isStatic) {
      ReplaceMaterials(tile.objObj);
    }
  }

  private void DeleteObject(LevelTile tile, int objectIndex) {
    tile.DeleteObject();
    LevelEditorObject editorObject = inventory.GetObject(objectIndex);
    editorObject.DecreaseCount();
  }

  private void UpdateCursor() {
    cursorPos = tile.position;
    cursorPos.x = GetWorldX(cursorX);
    // The cursor sits on the cell's world x and z, raised by a fixed offset above the layer
    // height.
    cursorPos.y = GetWorldY(cursorY) + 0.43995f;
    cursorPos.z = GetWorldZ(cursorZ);
    tile.position = cursorPos;
  }

  private void UpdateGrid() {
    gridPos = grid.position;
    gridPos.y = GetWorldY(cursorY);
    grid.position = gridPos;
  }

  private float GetWorldX(int posX) {
    // Centres the grid on the origin. With sizeX = 10 and cell width 1, cell 0 lands at 0 + 0.5 -
    // 5 = -4.5 and cell 9 at 4.5.
    return posX * gridSize.x + gridSize.x / 2f - sizeX * gridSize.x / 2f;
  }

  private float GetWorldY(int posY) {
    return posY * gridSize.y;
  }

  private float GetWorldZ(int posZ) {
    return posZ * gridSize.z + gridSize.z / 2f - sizeZ * gridSize.z / 2f;
  }

  private LevelTile GetTileOrNull(int y, int x, int z, bool inRange) {
    // The caller works out the coordinates even when they are out of range, such as x - 1 = -1,
    // but the array is indexed only when inRange is true.
    return inRange ? tiles[y][x][z] : null;
  }

  private LevelTile[] GetTileNeighbours(LevelTile tile) {
    // The array is built once per cell and cached on the tile; later calls return the same array.
    // Load can also fill it from saved links.
    LevelTile[] neighbours = tile.neighbours;
    if (neighbours != null) {
      return neighbours;
    }

    int x = tile.posX;
    int y = tile.posY;
    int z = tile.posZ;

    bool hasLeft = x > 0;
    bool hasRight = x < sizeX - 1;
    bool hasBack = z > 0;
    bool hasFront = z < sizeZ - 1;
    bool hasAbove = y < sizeY - 1;
    bool hasTwoAbove = y < sizeY - 2;
    bool hasBelow = y > 0;
    bool hasTwoBelow = y > 1;

    neighbours = new LevelTile[NeighbourCount];

    // Same layer, going around the tile
    neighbours[0] = GetTileOrNull(y, x - 1, z - 1, hasBack && hasLeft);
    neighbours[1] = GetTileOrNull(y, x - 1, z, hasLeft);
    neighbours[2] = GetTileOrNull(y, x - 1, z + 1, hasFront && hasLeft);
    neighbours[3] = GetTileOrNull(y, x, z + 1, hasFront);
    neighbours[4] = GetTileOrNull(y, x + 1, z + 1, hasFront && hasRight);
    neighbours[5] = GetTileOrNull(y, x + 1, z, hasRight);
    neighbours[6] = GetTileOrNull(y, x + 1, z - 1, hasBack && hasRight);
    neighbours[7] = GetTileOrNull(y, x, z - 1, hasBack);

    // One layer above
    neighbours[8] = GetTileOrNull(y + 1, x, z, hasAbove);
    neighbours[9] = GetTileOrNull(y + 1, x - 1, z, hasAbove && hasLeft);
    neighbours[10] = GetTileOrNull(y + 1, x, z + 1, hasAbove && hasFront);
    neighbours[11] = GetTileOrNull(y + 1, x + 1, z, hasAbove && hasRight);
    neighbours[12] = GetTileOrNull(y + 1, x, z - 1, hasAbove && hasBack);

    // Two layers above
    neighbours[13] = GetTileOrNull(y + 2, x, z, hasTwoAbove);
    neighbours[14] = GetTileOrNull(y + 2, x - 1, z, hasTwoAbove && hasLeft);
    neighbours[15] = GetTileOrNull(y + 2, x, z + 1, hasTwoAbove && hasFront);
    neighbours[16] = GetTileOrNull(y + 2, x + 1, z, hasTwoAbove && hasRight);
    neighbours[17] = GetTileOrNull(y + 2, x, z - 1, hasTwoAbove && hasBack);

    // One layer below
    neighbours[18] = GetTileOrNull(y - 1, x, z, hasBelow);
    neighbours[19] = GetTileOrNull(y - 1, x - 1, z, hasBelow && hasLeft);
    neighbours[20] = GetTileOrNull(y - 1, x, z + 1, hasBelow && hasFront);
    neighbours[21] = GetTileOrNull(y - 1, x + 1, z, hasBelow && hasRight);
    neighbours[22] = GetTileOrNull(y - 1, x, z - 1, hasBelow && hasBack);

    // Two layers below
    neighbours[23] = GetTileOrNull(y - 2, x, z, hasTwoBelow);
    neighbours[24] = GetTileOrNull(y - 2, x - 1, z, hasTwoBelow && hasLeft);
    neighbours[25] = GetTileOrNull(y - 2, x, z + 1, hasTwoBelow && hasFront);
    neighbours[26] = GetTileOrNull(y - 2, x + 1, z, hasTwoBelow && hasRight);
    neighbours[27] = GetTileOrNull(y - 2, x, z - 1, hasTwoBelow && hasBack);

    tile.neighbours = neighbours;
    return neighbours;
  }

  private void UpdateNeighbours(LevelTile[] neighbours) {
    // Slots outside the grid are null and are skipped. Each remaining neighbour is re-solved as a
    // neighbour, and it may ripple further.
    for (int i = 0; i < neighbours.Length; i++) {
      LevelTile neighbour = neighbours[i];
      if (neighbour != null) {
        PlaceTile(neighbour, true);
      }
    }
  }

  private void ReplaceMaterials(GameObject obj) {
    // Uses the object's own Renderer, otherwise the first one found in its children; objects
    // without any are left as they are.
    Renderer objRenderer = obj.GetComponent<Renderer>();
    if (objRenderer == null) {
      objRenderer = obj.GetComponentInChildren<Renderer>();
      if (objRenderer == null) {
        return;
      }
    }

    // A new array is built and assigned back in one step. Every shared material must be a key in
    // materialMap, because the Dictionary indexer throws on a missing key.
    Material[] materials = new Material[objRenderer.sharedMaterials.Length];
    for (int i = 0; i < materials.Length; i++) {
      materials[i] = materialMap[objRenderer.sharedMaterials[i]];
    }
    objRenderer.sharedMaterials = materials;
  }
}
