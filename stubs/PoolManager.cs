// Stand-in for PoolManager (PathologicalGames): named pools that spawn prefabs from Resources and reuse despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static SpawnPoolsDict Pools { get; } = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // A pool is made on first use: a live GameObject named after it, holding the SpawnPool.
        public SpawnPool this[string poolName]
        {
            get
            {
                // An unknown pool name gets a new pool here; in PoolManager, asking Pools for a
                // name that has no pool throws KeyNotFoundException.
                if (!pools.TryGetValue(poolName, out SpawnPool pool) || pool == null)
                {
                    GameObject go = new GameObject(poolName);
                    pool = go.AddComponent<SpawnPool>();
                    pools[poolName] = pool;
                }
                return pool;
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        // Resources folders searched in order, e.g. "Car/", "Item/".
        public List<string> prefabFolders = new List<string>();
        private readonly List<Transform> despawned = new List<Transform>();

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, null);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            Transform instance = TakeDespawned(prefabName);
            if (instance == null)
            {
                GameObject prefab = Resources.Load<GameObject>(FindPath(prefabName));
                if (prefab == null)
                {
                    return null;
                }
                instance = Instantiate(prefab).transform;
            }
            instance.name = prefabName;
            instance.SetParent(parent != null ? parent : transform, false);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null)
            {
                return;
            }
            instance.gameObject.SetActive(false);
            if (!despawned.Contains(instance))
            {
                despawned.Add(instance);
            }
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null)
            {
                return;
            }
            Despawn(instance);
            instance.SetParent(parent, false);
        }

        private Transform TakeDespawned(string prefabName)
        {
            despawned.RemoveAll(t => t == null);
            for (int i = 0; i < despawned.Count; i++)
            {
                if (despawned[i].name == prefabName && !despawned[i].gameObject.activeSelf)
                {
                    Transform found = despawned[i];
                    despawned.RemoveAt(i);
                    return found;
                }
            }
            return null;
        }

        // The first folder with a recipe for the prefab, else the first folder (the class rule or a blank placeholder loads from there).
        private string FindPath(string prefabName)
        {
            foreach (string folder in prefabFolders)
            {
                if (Resources.HasRecipe(folder + prefabName))
                {
                    return folder + prefabName;
                }
            }
            return (prefabFolders.Count > 0 ? prefabFolders[0] : "") + prefabName;
        }
    }
}
