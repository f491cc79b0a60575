// Stand-in for PoolManager (PathologicalGames), which no registry serves: named pools that spawn the
// prefab Resources/<pool name>/<prefab name> and reuse what is despawned.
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
        private readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();
        public SpawnPool this[string name] => m_pools[name];
        public SpawnPool Create(string name) => m_pools[name] = new GameObject(name).AddComponent<SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        private readonly List<Transform> m_despawned = new List<Transform>();

        public Transform Spawn(string prefabName)
        {
            Transform inst = m_despawned.Find(t => t.name == prefabName);
            if (inst == null)
            {
                inst = Object.Instantiate(Resources.Load<GameObject>(name + "/" + prefabName), Vector3.zero, Quaternion.identity, transform).transform;
            }
            m_despawned.Remove(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>An instance destroyed with the object it was parented to is forgotten.</summary>
        public void Despawn(Transform instance)
        {
            if (instance == null) return;
            instance.gameObject.SetActive(false);
            instance.parent = transform;
            m_despawned.Add(instance);
        }
    }
}
