// Stands in for PoolManager (PathologicalGames): a small working replacement. PoolManager.Pools[name] gives the pool
// of that name, made on demand (a kept GameObject with a SpawnPool) when no scene holds it; Spawn hands out an active
// clone of the prefab (reusing a despawned one), Despawn deactivates it and returns it to the pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        /// <summary>The live pool of that name; one is made (and kept across scene loads) if there is none.</summary>
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (pools.TryGetValue(poolName, out pool) && pool != null) return pool;
                var go = new GameObject(poolName);
                Object.DontDestroyOnLoad(go);
                pool = go.AddComponent<SpawnPool>();
                pool.poolName = poolName;
                pools[poolName] = pool;
                return pool;
            }
        }

        internal void Add(SpawnPool pool) { pools[pool.poolName] = pool; }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool cur;
            if (pools.TryGetValue(pool.poolName, out cur) && cur == pool) pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        /// <summary>The prefab pools, keyed by prefab name.</summary>
        public Dictionary<string, PrefabPool> prefabPools { get; } = new Dictionary<string, PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() { PoolManager.Pools.Remove(this); }

        /// <summary>An active instance of the prefab under this pool, at the origin: a despawned one when there is one, else a new clone.</summary>
        public Transform Spawn(Transform prefab)
        {
            PrefabPool pp = GetPrefabPool(prefab);
            if (pp == null) { pp = new PrefabPool(prefab) { preloadAmount = 0 }; CreatePrefabPool(pp); }
            pp.Prune();
            Transform inst;
            if (pp.despawnedList.Count > 0)
            {
                inst = pp.despawnedList[0];
                pp.despawnedList.RemoveAt(0);
            }
            else inst = pp.NewInstance();
            inst.SetParent(transform, true);
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            pp.spawnedList.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>Deactivates a spawned instance and returns it under the pool for reuse.</summary>
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools.Values)
            {
                if (!pp.spawnedList.Remove(instance)) continue;
                pp.despawnedList.Add(instance);
                instance.SetParent(transform, false);
                instance.gameObject.SetActive(false);
                return;
            }
            Debug.LogWarning("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " was not spawned by this pool");
        }

        public bool IsSpawned(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools.Values)
                if (pp.spawnedList.Contains(instance)) return true;
            return false;
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            PrefabPool pp;
            return prefab != null && prefabPools.TryGetValue(prefab.name, out pp) ? pp : null;
        }

        /// <summary>Adds the prefab pool (one per prefab name) and makes its preloadAmount despawned instances.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPools.ContainsKey(prefabPool.prefab.name)) return;
            prefabPool.spawnPool = this;
            prefabPools[prefabPool.prefab.name] = prefabPool;
            for (int i = prefabPool.despawnedList.Count + prefabPool.spawnedList.Count; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = prefabPool.NewInstance();
                inst.SetParent(transform, false);
                inst.gameObject.SetActive(false);
                prefabPool.despawnedList.Add(inst);
            }
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawnedList = new List<Transform>();
        internal readonly List<Transform> despawnedList = new List<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        /// <summary>Copies, so that despawning while walking them is safe.</summary>
        public List<Transform> spawned { get { Prune(); return new List<Transform>(spawnedList); } }
        public List<Transform> despawned { get { Prune(); return new List<Transform>(despawnedList); } }

        internal Transform NewInstance() { return Object.Instantiate(prefab.gameObject).transform; }

        /// <summary>Drops instances that were destroyed (for example with the scene they were parented in).</summary>
        internal void Prune()
        {
            spawnedList.RemoveAll(t => t == null);
            despawnedList.RemoveAll(t => t == null);
        }
    }
}
