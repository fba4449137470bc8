/*
 * PrefabPool.Spawn adds this component to each new clone with a link back to its pool, and Despawn
 * returns the object there. Its Awake and OnDestroy logs also fire on reuse and release, because
 * the pool broadcasts those messages.
 */
using UnityEngine;

namespace EvlaLio.Plugins.EIPoolSystem
{

    /// <summary>
    /// 池管理对象
    /// </summary>
    public class PoolObject : MonoBehaviour
    {

        public BasicPool pool;

        private void Awake()
        {
            Debug.Log("pool object awake");
        }
        public void Despawn()
        {
            pool.Despawn(this);
        }

        private void OnDestroy()
        {
            Debug.Log("pool object destroyed");
        }
    }
}
