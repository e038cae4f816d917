// Stand-in for PoolManager (PathologicalGames): named spawn pools, created on first use, that reuse
// despawned instances of a prefab and instantiate new ones when none is free.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        static readonly SpawnPoolsDict pools = new SpawnPoolsDict();

        public static SpawnPoolsDict Pools { get { return pools; } }
    }

    public sealed class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // No scene sets pools up, so an unknown (or destroyed) name gets a new pool object.
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool) || pool == null)
                {
                    GameObject go = new GameObject(poolName + "Pool");
                    Object.DontDestroyOnLoad(go);
                    pool = go.AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    pools[poolName] = pool;
                }
                return pool;
            }
        }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        // Keyed by reference: destroyed Unity objects compare equal to each other.
        readonly Dictionary<Transform, GameObject> spawned = new Dictionary<Transform, GameObject>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<GameObject, List<Transform>> free = new Dictionary<GameObject, List<Transform>>(ReferenceEqualityComparer.Instance);

        public Transform Spawn(GameObject prefab) { return Spawn(prefab.transform); }
        public Transform Spawn(GameObject prefab, Vector3 position, Quaternion rotation) { return Spawn(prefab.transform, position, rotation); }

        public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            Transform inst = Spawn(prefab);
            inst.position = position;
            inst.rotation = rotation;
            return inst;
        }

        // A free instance of this prefab if there is one, else a new copy; placed under the pool and activated.
        public Transform Spawn(Transform prefab)
        {
            GameObject key = prefab.gameObject;
            List<Transform> list;
            if (!free.TryGetValue(key, out list)) free[key] = list = new List<Transform>();
            list.RemoveAll(t => t == null);
            Transform inst;
            if (list.Count > 0)
            {
                inst = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
            else
            {
                inst = Instantiate(prefab);
                inst.name = prefab.name + (spawned.Count + CountFree() + 1).ToString("000");
            }
            inst.SetParent(transform, false);
            spawned[inst] = key;
            inst.gameObject.SetActive(true);
            Notify(inst, "OnSpawned");
            return inst;
        }

        // Deactivates the instance and keeps it under the pool for the next Spawn of its prefab.
        public void Despawn(Transform instance)
        {
            GameObject key;
            if (!spawned.TryGetValue(instance, out key))
            {
                Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " wasn't spawned from this pool");
                return;
            }
            spawned.Remove(instance);
            Notify(instance, "OnDespawned");
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            free[key].Add(instance);
        }

        // As PoolManager does, the instance's components hear OnSpawned and OnDespawned.
        static void Notify(Transform instance, string message)
        {
            foreach (MonoBehaviour behaviour in instance.GetComponents<MonoBehaviour>())
            {
                var method = behaviour.GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                if (method != null) method.Invoke(behaviour, null);
            }
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && spawned.ContainsKey(instance);
        }

        int CountFree()
        {
            int n = 0;
            foreach (List<Transform> l in free.Values) n += l.Count;
            return n;
        }
    }
}
