// Stand-in for Path-o-logical's PoolManager: named pools that reuse despawned instances and send OnSpawned/OnDespawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        /// <summary>The live pools by poolName; each pool adds itself in Awake and leaves when destroyed.</summary>
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, Stack<Transform>> despawned = new Dictionary<Transform, Stack<Transform>>();
        readonly HashSet<Transform> spawned = new HashSet<Transform>();

        void Awake()
        {
            if (poolName == "") poolName = name.Replace("Pool", "");
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out SpawnPool p) && p == this) PoolManager.Pools.Remove(poolName);
        }

        /// <summary>Reuses a despawned instance of prefab, or makes a new one; places and activates it under the pool and sends it OnSpawned(pool).</summary>
        public Transform Spawn(GameObject prefabObject, Vector3 pos, Quaternion rot)
        {
            Transform prefab = prefabObject.transform, inst = null;
            if (despawned.TryGetValue(prefab, out Stack<Transform> free))
                while (inst == null && free.Count > 0) inst = free.Pop();
            if (inst == null)
            {
                inst = Instantiate(prefab, pos, rot);
                prefabOf[inst] = prefab;
            }
            inst.SetParent(transform);
            inst.position = pos;
            inst.rotation = rot;
            spawned.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance) => Despawn(instance, transform);

        /// <summary>Sends OnDespawned(pool), deactivates the instance and keeps it under parent for reuse.</summary>
        public void Despawn(Transform instance, Transform parent)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool.");
                return;
            }
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent);
            Transform prefab = prefabOf[instance];
            if (!despawned.ContainsKey(prefab)) despawned[prefab] = new Stack<Transform>();
            despawned[prefab].Push(instance);
        }
    }
}
