// Stands in for PoolManager (PathologicalGames): SpawnPool and PrefabPool.
// They really keep despawned instances (inactive, under the pool) and reuse them.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public GameObject prefabGO;
        public int preloadAmount = 1;

        internal readonly List<Transform> _spawned = new List<Transform>();
        internal readonly List<Transform> _despawned = new List<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; prefabGO = prefab.gameObject; }

        public int totalCount => _spawned.Count + _despawned.Count;
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public bool dontReparent;
        public bool dontDestroyOnLoad;
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        readonly List<PrefabPool> _pools = new List<PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("Pool", "");
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
            foreach (var p in _perPrefabPoolOptions) CreatePrefabPool(p);
        }

        // Registers a prefab and preloads its inactive instances under the pool.
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (Find(prefabPool.prefab) != null) return;
            if (prefabPool.prefabGO == null) prefabPool.prefabGO = prefabPool.prefab.gameObject;
            _pools.Add(prefabPool);
            while (prefabPool.totalCount < prefabPool.preloadAmount)
            {
                var inst = NewInstance(prefabPool, Vector3.zero, Quaternion.identity);
                inst.gameObject.SetActive(false);
                prefabPool._despawned.Add(inst);
            }
        }

        PrefabPool Find(Transform prefab)
        {
            foreach (var p in _pools) if (p.prefab == prefab || p.prefabGO == prefab.gameObject) return p;
            return null;
        }

        Transform NewInstance(PrefabPool pool, Vector3 pos, Quaternion rot)
        {
            var inst = Instantiate(pool.prefabGO, pos, rot).transform;
            inst.name = pool.prefabGO.name + (pool.totalCount + 1).ToString("000");
            if (!dontReparent) inst.SetParent(transform, true);
            return inst;
        }

        public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity, null);

        // Reuses a despawned instance when there is one, else makes a new one; it comes back active.
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            var pool = Find(prefab);
            if (pool == null) { pool = new PrefabPool(prefab) { preloadAmount = 0 }; CreatePrefabPool(pool); }
            pool._despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pool._despawned.Count > 0)
            {
                inst = pool._despawned[0];
                pool._despawned.RemoveAt(0);
            }
            else inst = NewInstance(pool, pos, rot);
            if (parent != null) inst.SetParent(parent, true);
            else if (!dontReparent && inst.parent != transform) inst.SetParent(transform, true);
            inst.position = pos;
            inst.rotation = rot;
            pool._spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        // Keeps the instance, inactive, under the pool for reuse.
        public void Despawn(Transform instance)
        {
            foreach (var p in _pools)
            {
                if (!p._spawned.Remove(instance)) continue;
                if (!dontReparent) instance.SetParent(transform, true);
                instance.gameObject.SetActive(false);
                p._despawned.Add(instance);
                return;
            }
            Debug.LogWarning($"SpawnPool {poolName}: {instance.name} was not spawned by this pool");
        }

        public void DespawnAll()
        {
            foreach (var p in _pools)
                foreach (var t in p._spawned.ToArray())
                    if (t != null) Despawn(t); else p._spawned.Remove(t);
        }
    }
}
