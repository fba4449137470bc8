/*
 * Back-reference from a spawned object to its pool, which Despawn hands it back to. The logs also
 * fire when the pool broadcasts Awake and OnDestroy on reuse and despawn.
 */
using UnityEngine;

namespace EvlaLio.Plugins.Pool
{
    public class PoolObject : MonoBehaviour
    {
        public BasicPool pool;

        private void Awake()
        {
            Debug.Log("pool object awake");
        }

        public void Despawn()
        {
            this.pool.Despawn(this);
        }

        private void OnDestroy()
        {
            Debug.Log("pool object destroyed");
        }
    }
}
