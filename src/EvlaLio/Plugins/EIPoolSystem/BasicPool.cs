/*
 * Base for pools that track live and released objects in two lists; Despawn<T> finds the
 * PoolObject on a component's GameObject and hands it to the subclass's Despawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Plugins.EIPoolSystem
{
    /// <summary>
    /// 对象池
    /// </summary>
    public abstract class BasicPool : MonoBehaviour
    {
        public List<GameObject> spawnedList = new List<GameObject>();
        public List<GameObject> despawnedList = new List<GameObject>();

        public abstract void Despawn(PoolObject clone);
        public void Despawn<T>(T obj)where T:MonoBehaviour
        {
            Despawn(obj.GetComponent<PoolObject>());
        }


    }
}
