// Stand-in for the SmartPool object-pooling package: hands out reusable copies of one prefab.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named pool of copies of one prefab. Copies are children of the pool; a copy given back with
/// DespawnItem is deactivated and handed out again by a later SpawnItem.
/// </summary>
public class SmartPool : MonoBehaviour
{
    public string poolName;
    public GameObject prefab;

    private static readonly List<SmartPool> pools = new List<SmartPool>();
    private readonly List<GameObject> spare = new List<GameObject>();

    static SmartPool()
    {
        Engine.reset += pools.Clear;
    }

    /// <summary>The live pool with this name, or null when there is none.</summary>
    public static SmartPool GetPoolByName(string name)
    {
        return pools.Find(pool => pool.poolName == name);
    }

    private void Awake()
    {
        pools.Add(this);
    }

    private void OnDestroy()
    {
        pools.Remove(this);
    }

    /// <summary>A spare copy, or a new one, placed at the position and rotation and activated.</summary>
    public GameObject SpawnItem(Vector3 position, Quaternion rotation)
    {
        spare.RemoveAll(item => item == null);
        GameObject spawned;
        if (spare.Count > 0)
        {
            spawned = spare[spare.Count - 1];
            spare.RemoveAt(spare.Count - 1);
        }
        else
        {
            spawned = Instantiate(prefab);
            spawned.transform.SetParent(transform);
        }
        spawned.transform.position = position;
        spawned.transform.rotation = rotation;
        spawned.SetActive(true);
        return spawned;
    }

    /// <summary>Deactivates the copy and keeps it for the next SpawnItem.</summary>
    public void DespawnItem(GameObject item)
    {
        item.SetActive(false);
        if (!spare.Contains(item))
        {
            spare.Add(item);
        }
    }
}
