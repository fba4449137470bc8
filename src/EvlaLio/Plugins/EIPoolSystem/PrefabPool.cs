/*
 * Pool for clones of one prefab: Spawn reuses the earliest released clone or instantiates a new
 * one, and Despawn deactivates a clone and parks it under the pool's transform. Awake and
 * OnDestroy are broadcast to reused and released clones so that their scripts can reset as if
 * newly created or destroyed. Init registers the pool in EIPool's map and must succeed before the
 * pool can be found by its prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Plugins.EIPoolSystem
{

    /// <summary>
    /// 预制体对象池
    /// </summary>
    public class PrefabPool : BasicPool
    {
        public bool isInitialized;
        public PrefabPool(GameObject prefab)
        {
            this.prefab = prefab;
        }

        public GameObject prefab;


        private void Awake()
        {
            Init();
        }


        private void OnDestroy()
        {
            //由于池对象需要被反复激活利用,池对象的释放，应该等待游戏结束
        }

        public void Init()
        {
            // Repeated calls, such as Awake followed by an explicit Init, register the pool only
            // once.
            if (isInitialized)
            {
                return;
            }

            // Without a prefab, Init returns with isInitialized still false, so a later call can
            // finish the setup.
            if (!prefab)
            {
                Debug.Log("没有预制体,无法生成对象池");
                return;
            }

            EIPool.AddPrefabPool(this);
            // The first successful Init replaces both lists with empty ones.
            spawnedList = new List<GameObject>();
            despawnedList = new List<GameObject>();
            isInitialized = true;
        }

        /// <summary>
        /// 获取对象，重用管理对象状态
        /// </summary>
        /// <param name="parent">转换父节点对象</param>
        /// <returns></returns>
        public GameObject Spawn(Transform parent = null)
        {
            GameObject clone = null;
            if (despawnedList == null || despawnedList.Count == 0)
            {
                clone = Instantiate(prefab, parent);
                clone.AddComponent<PoolObject>().pool = this;
            }
            else
            {
                // Index 0 holds the earliest released clone, so reuse is first in, first out.
                clone = despawnedList[0];
                // The clone is activated before the Awake broadcast because messages are not sent
                // to inactive objects.
                clone.SetActive(true);
                clone.transform.SetParent(parent);
                // With no parent, the clone keeps the world pose it had while parked under the
                // pool.
                if (parent)
                {
                    clone.transform.localPosition = Vector3.zero;
                    clone.transform.localRotation = Quaternion.identity;
                    clone.transform.localScale = Vector3.one;
                }
                clone.BroadcastMessage("Awake", null, SendMessageOptions.DontRequireReceiver);
                despawnedList.RemoveAt(0);
            }
            spawnedList.Add(clone);
            return clone;
        }

        /// <summary>
        /// 释放对象，重置状态 
        /// </summary>
        /// <param name="clone">释放的对象</param>
        public override void Despawn(PoolObject clone)
        {
            // The broadcast runs while the clone is still active, because deactivating it first
            // would block the message.
            clone.BroadcastMessage("OnDestroy", null, SendMessageOptions.DontRequireReceiver);
            clone.gameObject.SetActive(false);
            clone.transform.SetParent(transform);
            clone.transform.localPosition= Vector3.zero;
            // Scale is not reset here; Spawn resets it only when it is given a parent.
            clone.transform.localRotation= Quaternion.identity; 
            despawnedList.Add(clone.gameObject);
            if (spawnedList.Contains(clone.gameObject))
            {
                spawnedList.Remove(clone.gameObject);
            }
        }
    }
}
