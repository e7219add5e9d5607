// Stand-in for Cartoon FX's CFX_SpawnSystem: per-prefab pools of effect copies under a "CFX_SpawnSystem" object; an inactive copy is reused, else a new one is made (up to a cap, then the oldest is restarted).
using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem
{
    private const int MaxPerPrefab = 16;

    private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
    private static GameObject holder;

    private static void EngineReset()
    {
        pools.Clear();
        holder = null;
    }

    public static GameObject GetNextObject(GameObject prefab, bool activateObject = true)
    {
        if (prefab == null)
        {
            return null;
        }
        if (!pools.TryGetValue(prefab, out List<GameObject> list))
        {
            list = new List<GameObject>();
            pools[prefab] = list;
        }
        list.RemoveAll(o => o == null);
        GameObject obj = list.Find(o => !o.activeSelf);
        if (obj == null && list.Count >= MaxPerPrefab)
        {
            obj = list[0];
            obj.SetActive(false);
        }
        if (obj == null)
        {
            if (holder == null)
            {
                holder = new GameObject("CFX_SpawnSystem");
            }
            obj = (GameObject)Object.Instantiate(prefab);
            obj.transform.parent = holder.transform;
        }
        else
        {
            list.Remove(obj);
        }
        list.Add(obj);
        obj.SetActive(activateObject);
        return obj;
    }
}
