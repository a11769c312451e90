using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's object pool: objects it spawned are recycled inactive under its transform and
/// handed out again by the next Spawn of the same prefab.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool _instance;
    // Every object the pool made, live or recycled, with the prefab it was made from.
    public Dictionary<GameObject, GameObject> _Prefabs = new Dictionary<GameObject, GameObject>();
    // Recycled objects waiting for reuse, per prefab.
    public Dictionary<GameObject, List<GameObject>> _Pooled = new Dictionary<GameObject, List<GameObject>>();

    private void Awake()
    {
        _instance = this;
    }
}

public static class ObjectPoolExtensions
{
    public static T Spawn<T>(this T prefab) where T : Component
    {
        return prefab.gameObject.Spawn(null, prefab.transform.position).GetComponent<T>();
    }

    /// <summary>
    /// Reuses a recycled instance of prefab or makes a new one, puts it under parent (the pool
    /// when null) at position and activates it.
    /// </summary>
    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position)
    {
        ObjectPool pool = ObjectPool._instance;
        if (parent == null)
        {
            parent = pool.transform;
        }
        GameObject obj = null;
        List<GameObject> pooled;
        if (pool._Pooled.TryGetValue(prefab, out pooled))
        {
            // Recycled objects destroyed since (with a former parent) are skipped.
            while (obj == null && pooled.Count > 0)
            {
                obj = pooled[pooled.Count - 1];
                pooled.RemoveAt(pooled.Count - 1);
            }
        }
        if (obj == null)
        {
            obj = Object.Instantiate(prefab, parent);
            pool._Prefabs[obj] = prefab;
        }
        else
        {
            obj.transform.SetParent(parent);
        }
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Deactivates an object the pool spawned and keeps it for reuse; one it did not spawn is
    /// destroyed.
    /// </summary>
    public static void Recycle(this GameObject obj)
    {
        ObjectPool pool = ObjectPool._instance;
        GameObject prefab;
        if (pool == null || !pool._Prefabs.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj);
            return;
        }
        List<GameObject> pooled;
        if (!pool._Pooled.TryGetValue(prefab, out pooled))
        {
            pooled = new List<GameObject>();
            pool._Pooled[prefab] = pooled;
        }
        if (pooled.Contains(obj))
        {
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(pool.transform);
        pooled.Add(obj);
    }

    /// <summary>
    /// Recycles every live object spawned from prefab.
    /// </summary>
    public static void RecycleAll(this GameObject prefab)
    {
        ObjectPool pool = ObjectPool._instance;
        List<GameObject> made = new List<GameObject>();
        foreach (KeyValuePair<GameObject, GameObject> entry in pool._Prefabs)
        {
            if (entry.Value == prefab)
            {
                made.Add(entry.Key);
            }
        }
        foreach (GameObject obj in made)
        {
            if (obj == null)
            {
                // Destroyed elsewhere: forget it.
                pool._Prefabs.Remove(obj);
            }
            else
            {
                obj.Recycle();
            }
        }
    }
}
