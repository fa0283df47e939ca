/*
 * Groups editor items under an id and icon, and reads them safely: a null or empty item list and
 * an out-of-range index give null or zero instead of throwing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Category", menuName = "Level Editor/Category", order = 1)]
public class LevelEditorCategory : ScriptableObject {
  public string id;
  public Sprite icon;
  public LevelEditorItem[] items;

  public bool HasItems() {
    return items != null && GetItemCount() > 0;
  }

  public int GetItemCount() {
    return items == null ? 0 : items.Length;
  }

  public LevelEditorItem GetItem(int index) {
    if (items == null || index < 0 || index >= items.Length) {
      return null;
    }
    return items[index];
  }

  public LevelEditorItem GetDefaultItem() {
    if (items == null || items.Length == 0) {
      return null;
    }
    return items[0];
  }
}
