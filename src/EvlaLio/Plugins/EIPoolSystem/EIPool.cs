/*
 * Keeps a static map from each prefab to its PrefabPool and spawns through it, creating a pool the
 * first time a prefab is used. A new pool adds itself to the map from Init, so later spawns of the
 * same prefab reuse it. Despawn goes through the object's PoolObject, which returns the object to
 * its own pool. The static methods work without the singleton instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.Plugins.EIPoolSystem
{
    public class EIPool : MonoBehaviour
    {
        public static EIPool instance;

        private void Awake()
        {
            SingletonInit();
        }
        public void SingletonInit()
        {
            // A second EIPool destroys its own GameObject, so the first one stays as instance.
            if (instance && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;

        }


        public static Dictionary<GameObject, PrefabPool> prefabPoolMap = new Dictionary<GameObject, PrefabPool>();

        public static PrefabPool GetPrefabPool(GameObject prefab)
        {
            if (prefabPoolMap != null && prefabPoolMap.ContainsKey(prefab))
            {
                return prefabPoolMap[prefab];
            }
            else
            {
                return null;
            }
        }
        public static PrefabPool CreatPrefabPool(GameObject prefab)
        {
            GameObject go = new GameObject("Pool - " + prefab.name);
            PrefabPool pool = go.AddComponent<PrefabPool>();
            // AddComponent runs PrefabPool.Awake at once, while prefab is still null, so that Init
            // stops early; setting prefab and then calling Init is what registers the pool.
            pool.prefab = prefab;
            pool.Init();
            return pool;
        }
        /// <summary>
        /// 添加到对象池Map中
        /// </summary>
        public static void AddPrefabPool(PrefabPool pool)
        {
            if (!pool.prefab)
            {
                Debug.Log("没有预制体,无法生成对象池");
                return;
            }
            // A destroyed pool compares equal to null in Unity, so its entry can be replaced.
            if (prefabPoolMap.ContainsKey(pool.prefab) && prefabPoolMap[pool.prefab] != null)
            {
                Debug.Log("对象池已经存在,不能覆盖");
                return;
            }

            prefabPoolMap[pool.prefab] = pool;
        }

        /// <summary>
        /// 根据预制体生成物体
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static GameObject SpawnByPrefab(GameObject prefab, Transform parent = null)
        {
            PrefabPool pool = GetPrefabPool(prefab);
            // Unity's null test also treats a destroyed pool as missing, so a new pool is created
            // for it.
            if (!pool)
            {
                pool = CreatPrefabPool(prefab);
            }
            if (!pool)
            {
                return null;
            }
            return pool.Spawn(parent);
        }
        public static T SpawnByPrefab<T>(T prefab,Transform parent = null) where T:MonoBehaviour
        {
            GameObject clone = SpawnByPrefab(prefab.gameObject, parent);
            // Returns the T component on the clone, or null if nothing was spawned.
            return clone == null ?null:(clone.GetComponent<T>());

        }
      

        
        public static void Despawn(GameObject gameObject)
        {
            gameObject?.GetComponent<PoolObject>()?.Despawn();
        }
    }
}
