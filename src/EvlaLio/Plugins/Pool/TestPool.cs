/*
 * Inspector test hooks: one spawns the prefab through EIPool, the other despawns index 0 of its
 * pool's spawned list, the earliest object still out.
 */
using UnityEngine;

namespace EvlaLio.Plugins.Pool
{
    public class TestPool : MonoBehaviour
    {
        public GameObject prefab;
        public void Spwan()
        {
            EIPool.SpawnByPrefab(prefab);
        }

        public void DespawnLast()
        {
            var pool = EIPool.GetPrefabPool(prefab);
            if(pool!=null && pool.spawnedList.Count > 0)
            {
                EIPool.Despawn(pool.spawnedList[0]);
            }
        }
    }

}
