// Stand-in for PathologicalGames PoolManager: the scene's spawn pools by name, with real pooling of instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        public Dictionary<string, Transform> prefabs { get; } = new Dictionary<string, Transform>();
        readonly Dictionary<string, Queue<Transform>> despawned = new Dictionary<string, Queue<Transform>>();
        readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
        string key;

        void Awake()
        {
            key = string.IsNullOrEmpty(poolName) ? gameObject.name : poolName;
            PoolManager.Pools[key] = this;
        }

        void OnDestroy()
        {
            SpawnPool pool;
            if (PoolManager.Pools.TryGetValue(key, out pool) && pool == this)
            {
                PoolManager.Pools.Remove(key);
            }
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            string name = prefabPool.prefab.name;
            prefabs[name] = prefabPool.prefab;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = NewInstance(name);
                inst.gameObject.SetActive(false);
                inst.SetParent(transform);
                Free(name).Enqueue(inst);
            }
        }

        public Transform Spawn(GameObject prefab)
        {
            if (!prefabs.ContainsKey(prefab.name))
            {
                prefabs[prefab.name] = prefab.transform;
            }
            return Spawn(prefab.name, null);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            Transform prefab = prefabs[prefabName];
            return Spawn(prefabName, prefab.position, prefab.rotation, parent);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
        {
            Queue<Transform> free = Free(prefabName);
            Transform inst = free.Count > 0 ? free.Dequeue() : NewInstance(prefabName);
            spawned[inst] = prefabName;
            inst.SetParent(parent != null ? parent : transform);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, transform);
        }

        // 回收：隐藏并放回池下，留待复用
        public void Despawn(Transform instance, Transform parent)
        {
            string prefabName;
            if (!spawned.TryGetValue(instance, out prefabName))
            {
                // An instance this pool did not spawn is skipped silently here, whereas the real
                // SpawnPool logs an error for it.
                return;
            }
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent);
            Free(prefabName).Enqueue(instance);
        }

        Transform NewInstance(string prefabName)
        {
            Transform inst = Instantiate(prefabs[prefabName]);
            inst.name = prefabName;
            return inst;
        }

        Queue<Transform> Free(string prefabName)
        {
            Queue<Transform> free;
            if (!despawned.TryGetValue(prefabName, out free))
            {
                despawned[prefabName] = free = new Queue<Transform>();
            }
            return free;
        }
    }
}
