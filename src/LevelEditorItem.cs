/*
 * Basic editor entry: an id, an icon and a prefab to spawn.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Level Editor/Item", order = 2)]
public class LevelEditorItem : ScriptableObject {
  public string id;
  public Sprite icon;
  public GameObject prefab;
}
