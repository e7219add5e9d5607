// Stand-in for the ObjectPool extension methods: per-prefab pools of inactive copies, kept under an "ObjectPool" object in the scene, handed out by Spawn and taken back by Recycle.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
    private sealed class Pool
    {
        public readonly List<GameObject> idle = new List<GameObject>();
        public readonly List<GameObject> spawned = new List<GameObject>();

        public void Prune()
        {
            idle.RemoveAll(o => o == null);
            spawned.RemoveAll(o => o == null);
        }
    }

    private static readonly Dictionary<GameObject, Pool> pools = new Dictionary<GameObject, Pool>(ReferenceEqualityComparer.Instance);
    private static readonly Dictionary<GameObject, Pool> owners = new Dictionary<GameObject, Pool>(ReferenceEqualityComparer.Instance);
    private static GameObject holder;

    private static void EngineReset()
    {
        pools.Clear();
        owners.Clear();
        holder = null;
    }

    private static Transform Holder()
    {
        if (holder == null)
        {
            holder = new GameObject("ObjectPool");
        }
        return holder.transform;
    }

    private static Pool PoolOf(GameObject prefab)
    {
        if (!pools.TryGetValue(prefab, out Pool pool))
        {
            pool = new Pool();
            pools[prefab] = pool;
        }
        pool.Prune();
        return pool;
    }

    public static void CreatePool(this GameObject prefab) => CreatePool(prefab, 0);

    public static void CreatePool(this GameObject prefab, int initialSize)
    {
        Pool pool = PoolOf(prefab);
        while (pool.idle.Count + pool.spawned.Count < initialSize)
        {
            GameObject obj = (GameObject)Object.Instantiate(prefab);
            obj.SetActive(false);
            obj.transform.parent = Holder();
            pool.idle.Add(obj);
            owners[obj] = pool;
        }
    }

    public static GameObject Spawn(this GameObject prefab) => Spawn(prefab, prefab.transform.position);

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        Pool pool = PoolOf(prefab);
        GameObject obj;
        if (pool.idle.Count > 0)
        {
            // The one recycled longest ago goes out first.
            obj = pool.idle[0];
            pool.idle.RemoveAt(0);
            obj.transform.parent = null;
            obj.transform.localPosition = position;
            obj.transform.localRotation = prefab.transform.localRotation;
        }
        else
        {
            obj = (GameObject)Object.Instantiate(prefab, position, prefab.transform.rotation);
        }
        pool.spawned.Add(obj);
        owners[obj] = pool;
        obj.SetActive(true);
        return obj;
    }

    public static void Recycle(this GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (!owners.TryGetValue(obj, out Pool pool))
        {
            Object.Destroy(obj);
            return;
        }
        if (!pool.spawned.Remove(obj))
        {
            return;
        }
        obj.SetActive(false);
        obj.transform.parent = Holder();
        pool.idle.Add(obj);
    }

    public static void RecycleAll(this GameObject prefab)
    {
        foreach (GameObject obj in PoolOf(prefab).spawned.ToArray())
        {
            Recycle(obj);
        }
    }
}
