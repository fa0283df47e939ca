/*
 * Adds placement rules and an instance limit to an editor item, checked by CanBePlacedOn and
 * counted by IncreaseCount and DecreaseCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Object", menuName = "Level Editor/Object", order = 3)]
public class LevelEditorObject : LevelEditorItem {
  /// <summary>
  /// A value of zero or less means no limit; the count methods then leave the counter alone.
  /// </summary>
  public int quantity;

  public List<TileType> preferredTiles;

  public List<string> preferredPrefabs;

  /// <summary>
  /// Not serialized, so the count is not saved with the asset; the constructor and Clear reset it.
  /// </summary>
  [NonSerialized]
  private int currentInstances;

  public LevelEditorObject() : base() {
    Clear();
  }

  public bool CanBePlacedOn(LevelTile tile) {
    if (quantity > 0 && currentInstances >= quantity) {
      return false;
    }
    if (tile.IsBlocked) {
      return false;
    }
    if (preferredTiles != null && preferredTiles.Count > 0 && !preferredTiles.Contains(tile.type)) {
      return false;
    }
    // Each preferred prefab entry is matched as a substring of the spawned tile's name. The check
    // is skipped when the cell has no tile object.
    if (preferredPrefabs != null && preferredPrefabs.Count > 0 && tile.objTile != null) {
      bool valid = false;
      for (int i = 0; i < preferredPrefabs.Count; i++) {
        if (tile.objTile.name.Contains(preferredPrefabs[i])) {
          valid = true;
          break;
        }
      }
      if (!valid) {
        return false;
      }
    }
    return true;
  }

  public void IncreaseCount() {
    // The counter stays between 0 and quantity; going past either end is ignored.
    if (quantity > 0 && currentInstances < quantity) {
      currentInstances++;
    }
  }

  public void DecreaseCount() {
    if (quantity > 0 && currentInstances > 0) {
      currentInstances--;
    }
  }

  public void Clear() {
    currentInstances = 0;
  }
}
