/*
 * Holds the editor's tile categories and placeable objects. LevelEditor picks categories by
 * TileType value and objects by index; GetObject returns null for an index outside the list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Inventory", menuName = "Level Editor/Inventory", order = 0)]
public class LevelEditorInventory : ScriptableObject {
  public List<LevelEditorCategory> categories;

  public List<LevelEditorObject> objects;

  public LevelEditorCategory GetCategory(int index) {
    if (categories == null || index < 0 || index >= categories.Count) {
      return null;
    }
    return categories[index];
  }

  public LevelEditorObject GetObject(int index) {
    if (objects == null || index < 0 || index >= objects.Count) {
      return null;
    }
    return objects[index];
  }
}
