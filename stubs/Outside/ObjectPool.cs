// Stand-in for the object-pool extension methods the game calls (Spawn, Recycle): a recycled
// instance is deactivated and kept per prefab, and Spawn hands it out again, active, at the
// position; an object that no pool spawned is destroyed.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
    static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> spawnedFrom = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        if (pooled.TryGetValue(prefab, out List<GameObject> free))
        {
            while (free.Count > 0)
            {
                GameObject obj = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                if (obj == null) continue;      // destroyed with its scene
                obj.transform.position = position;
                obj.SetActive(true);
                return obj;
            }
        }
        var spawned = (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
        spawnedFrom[spawned] = prefab;
        return spawned;
    }

    public static void Recycle(this GameObject obj)
    {
        if (!spawnedFrom.TryGetValue(obj, out GameObject prefab))
        {
            Object.Destroy(obj);
            return;
        }
        if (!pooled.TryGetValue(prefab, out List<GameObject> free)) pooled[prefab] = free = new List<GameObject>();
        obj.SetActive(false);
        if (!free.Contains(obj)) free.Add(obj);
    }

    public static void Recycle(this Transform obj) { obj.gameObject.Recycle(); }

    internal static void Reset() { pooled.Clear(); spawnedFrom.Clear(); }
}
