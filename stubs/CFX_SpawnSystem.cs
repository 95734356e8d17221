// Stand-in for the pooled spawner (CFX_SpawnSystem): PreloadObject makes inactive copies of a
// prefab, GetNextObject hands them out in turn and activates one only when asked.
using System.Collections.Generic;
using UnityEngine;

public static class CFX_SpawnSystem
{
    private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    private static readonly Dictionary<GameObject, int> next = new Dictionary<GameObject, int>();

    public static void PreloadObject(GameObject prefab, int count)
    {
        List<GameObject> pool = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            GameObject copy = (GameObject)Object.Instantiate(prefab);
            copy.SetActive(false);
            pool.Add(copy);
        }
        pools[prefab] = pool;
        next[prefab] = 0;
    }

    public static GameObject GetNextObject(GameObject prefab, bool activateObject = false)
    {
        List<GameObject> pool = pools[prefab];
        GameObject obj = pool[next[prefab]];
        next[prefab] = (next[prefab] + 1) % pool.Count;
        if (activateObject) obj.SetActive(true);
        return obj;
    }
}
