/*
 * Static registry mapping each prefab to its PrefabPool. SpawnByPrefab finds the prefab's pool, or
 * creates one that registers itself on Init, and then spawns from it. Despawn goes through the
 * object's PoolObject back to its pool. The map is static, so it outlives any EIPool instance and
 * is shared by all of them.
 */
using System.Collections.Generic;
using UnityEngine;
namespace EvlaLio.Plugins.Pool
{
    public class EIPool : MonoBehaviour
    {
        public static EIPool instance = null;    //静态实例

        private void Awake()
        {
            SingletonInit();
        }

        public void SingletonInit()
        {
            //检查实例是否存在
            if (instance && instance != this)
            {
                // Only the duplicate's object is destroyed and the first instance stays; the
                // static map is shared, so pools survive either way.
                Destroy(gameObject);
                return;
            }
            instance = this;
        }

        //查找对应Prefab的对象池，如果有返回，没有返回空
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

        //创建新的对象池
        public static PrefabPool CreatPrefabPool(GameObject prefab)
        {
            GameObject go = new GameObject("Pool - " + prefab.name);
            //初始化对象池
            PrefabPool pool = go.AddComponent<PrefabPool>();
            // AddComponent runs the pool's Awake before prefab is set, so that first Init logs and
            // returns; the Init call below is the one that registers the pool.
            pool.prefab = prefab;
            pool.Init();
            return pool;
        }

        /// <summary>
        /// Keyed by the prefab reference, so two different prefab assets get separate pools even
        /// when they share a name.
        /// </summary>
        public static Dictionary<GameObject, PrefabPool> prefabPoolMap = new Dictionary<GameObject, PrefabPool>();
    
        public static void AddPrefabPool(PrefabPool pool)
        {
            if (!pool.prefab)
            {
                Debug.Log("没有预置体,无法生成对象池");
                return;
            }
            // An entry whose pool has been destroyed compares equal to null, so a new pool may
            // take its place.
            if (prefabPoolMap.ContainsKey(pool.prefab) && prefabPoolMap[pool.prefab] != null)
            {
                Debug.Log("对象池已经存在,不能覆盖");
                return;
            }
            prefabPoolMap[pool.prefab] = pool;
        }

        //生成新的预置体对象
        public static GameObject SpawnByPrefab(GameObject prefab, Transform parent = null)
        {
            PrefabPool pool = GetPrefabPool(prefab);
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

        public static void Despawn(GameObject gameObject)
        {
            // Objects without a PoolObject are left untouched.
            gameObject?.GetComponent<PoolObject>()?.Despawn();
        }
    }
}
