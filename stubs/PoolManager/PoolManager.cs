// Stand-in for PathologicalGames PoolManager: PoolManager.Pools (the SpawnPools by name) and
// SpawnPool, which hands out instances of prefabs and takes them back. Spawn reuses a despawned
// instance of that prefab (placed and reactivated) or instantiates a new one; Despawn
// deactivates it. Instances are kept under the pool's object unless dontReparent is set. A
// SpawnPool registers itself by poolName (default: its object's name without "Pool"); asking
// Pools for a name no pool has makes one (an object "<name>Pool" in the active scene), where the
// real dictionary would throw.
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
        readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                if (m_Pools.TryGetValue(key, out SpawnPool pool) && pool != null) return pool;
                GameObject go = new GameObject(key + "Pool");
                pool = go.AddComponent<SpawnPool>();
                pool.poolName = key;
                m_Pools[key] = pool;
                return pool;
            }
        }

        internal void Add(SpawnPool pool) => m_Pools[pool.poolName] = pool;
        internal void Remove(SpawnPool pool)
        {
            if (m_Pools.TryGetValue(pool.poolName, out SpawnPool p) && ReferenceEquals(p, pool)) m_Pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public bool dontReparent;

        sealed class PrefabPool
        {
            public readonly List<Transform> spawned = new List<Transform>();
            public readonly List<Transform> despawned = new List<Transform>();
        }
        readonly Dictionary<Transform, PrefabPool> m_Prefabs = new Dictionary<Transform, PrefabPool>();

        void Awake()
        {
            if (poolName == "") poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity);

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            if (!m_Prefabs.TryGetValue(prefab, out PrefabPool pp)) m_Prefabs[prefab] = pp = new PrefabPool();
            pp.despawned.RemoveAll(t => t == null);
            pp.spawned.RemoveAll(t => t == null);
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
                inst.position = pos;
                inst.rotation = rot;
                if (!dontReparent && inst.parent != transform) inst.parent = transform;
                inst.gameObject.SetActive(true);
            }
            else
            {
                inst = Instantiate(prefab, pos, rot);
                if (!dontReparent) inst.parent = transform;
            }
            pp.spawned.Add(inst);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            foreach (PrefabPool pp in m_Prefabs.Values)
            {
                if (!pp.spawned.Remove(instance)) continue;
                pp.despawned.Add(instance);
                if (!dontReparent) instance.parent = transform;
                instance.gameObject.SetActive(false);
                return;
            }
            Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " not found in SpawnPool");
        }
    }
}
