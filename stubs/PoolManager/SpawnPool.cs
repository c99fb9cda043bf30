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
        public bool preloadTime;
        public bool cullDespawned;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public int cullMaxPerPass = 5;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;
        public SpawnPool spawnPool;

        internal readonly List<Transform> _spawned = new List<Transform>();
        internal readonly List<Transform> _despawned = new List<Transform>();

        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; prefabGO = prefab.gameObject; }

        public List<Transform> spawned => new List<Transform>(_spawned);
        public List<Transform> despawned => new List<Transform>(_despawned);
        public int totalCount => _spawned.Count + _despawned.Count;
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public bool dontReparent;
        public bool dontDestroyOnLoad;
        public bool matchPoolScale, matchPoolLayer;
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        readonly List<PrefabPool> _pools = new List<PrefabPool>();

        public Transform group => transform;
        public Dictionary<string, PrefabPool> prefabPools
        {
            get { var d = new Dictionary<string, PrefabPool>(); foreach (var p in _pools) d[p.prefab.name] = p; return d; }
        }
        public int Count { get { int n = 0; foreach (var p in _pools) n += p._spawned.Count; return n; } }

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
            prefabPool.spawnPool = this;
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
        public Transform Spawn(Transform prefab, Transform parent) => Spawn(prefab, Vector3.zero, Quaternion.identity, parent);
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) => Spawn(prefab, pos, rot, null);
        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform);
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) => Spawn(prefab.transform, pos, rot, null);
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent) => Spawn(prefab.transform, pos, rot, parent);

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

        public bool IsSpawned(Transform instance)
        {
            foreach (var p in _pools) if (p._spawned.Contains(instance)) return true;
            return false;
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

        public void Despawn(Transform instance, Transform parent) { Despawn(instance); instance.SetParent(parent, true); }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds));

        System.Collections.IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && IsSpawned(instance)) Despawn(instance);
        }

        public void DespawnAll()
        {
            foreach (var p in _pools)
                foreach (var t in p._spawned.ToArray())
                    if (t != null) Despawn(t); else p._spawned.Remove(t);
        }
    }
}
