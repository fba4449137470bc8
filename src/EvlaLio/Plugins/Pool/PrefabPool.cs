/*
 * Pool for one prefab. Spawn reuses the oldest parked object or instantiates a new one tagged with
 * a PoolObject; Despawn parks an object, deactivated, under the pool. Reused and parked objects
 * get Awake and OnDestroy broadcast as messages, so their components can reset as if freshly
 * created or destroyed. Init registers the pool with EIPool once a prefab is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Plugins.Pool
{
    public class PrefabPool : BasicPool
    {
        public bool isInitialized;
        public GameObject prefab;

        private void Awake()
        {
            Init();
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Does nothing without a prefab and leaves isInitialized false, so a later call can still
        /// register. On success the lists are reset.
        /// </summary>
        public void Init()
        {
            if (isInitialized)
            {
                return;
            }

            if (!prefab)
            {
                Debug.Log("没有预置体,无法生成对象池");
                return;
            }
            EIPool.AddPrefabPool(this);
            spawnedList = new List<GameObject>();
            despawnedList = new List<GameObject>();
            isInitialized = true;
        }

        /// <summary>
        /// Sets only the prefab; Init is not called here.
        /// </summary>
        public PrefabPool(GameObject prefab)
        {
            this.prefab = prefab;
        }

        public GameObject Spawn(Transform parent = null)
        {
            GameObject spawnGameObject;
            if (despawnedList == null || despawnedList.Count == 0)
            {
                //池为空,生产新的
                spawnGameObject = GameObject.Instantiate(prefab, parent);
                // New objects get a PoolObject pointing here so Despawn can find this pool.
                spawnGameObject.AddComponent<PoolObject>().pool = this;
            }
            else
            {
                //池不为空,把池里第一个拿出来,回复场景状态
                spawnGameObject = despawnedList[0];
                // SetParent keeps the world position, so the object stays at the pool's position
                // rather than moving to the new parent's origin.
                spawnGameObject.SetActive(true);
                spawnGameObject.transform.SetParent(parent);
                // Re-runs Awake methods by message, including PoolObject's own log.
                spawnGameObject.BroadcastMessage("Awake", null, SendMessageOptions.DontRequireReceiver);
                //从池中移除
                despawnedList.RemoveAt(0);
            }

            //插入激活列表
            spawnedList.Add(spawnGameObject);
            return spawnGameObject;
        }

        public override void Despawn(PoolObject clone)
        {
            // OnDestroy methods run by message while the object is still active.
            clone.BroadcastMessage("OnDestroy", null, SendMessageOptions.DontRequireReceiver);
            clone.gameObject.SetActive(false);
            clone.transform.SetParent(this.transform);
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localRotation = Quaternion.identity;
            despawnedList.Add(clone.gameObject);
            if (spawnedList.Contains(clone.gameObject))
            {
                spawnedList.Remove(clone.gameObject);
            }
        }
    }
}
