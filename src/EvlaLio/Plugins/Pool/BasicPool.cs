/*
 * Base for pools that track spawned and despawned objects. The generic Despawn looks up the
 * PoolObject on a component's object and forwards it to the subclass.
 */
using System.Collections.Generic;
using UnityEngine;
namespace EvlaLio.Plugins.Pool
{
    public abstract class BasicPool : MonoBehaviour
    {
        public List<GameObject> spawnedList = new List<GameObject>();
        public List<GameObject> despawnedList = new List<GameObject>();

        public abstract void Despawn(PoolObject clone);
        public void Despawn<T>(T obj) where T : MonoBehaviour
        {
            this.Despawn(obj.GetComponent<PoolObject>());
        }
    }
}
