using UnityEngine;

namespace EvlaLio.Plugins.EIPoolSystem
{
    public class TestPool : MonoBehaviour
    {
        public GameObject prefab;
        public void Spwan()
        {
            EIPool.SpawnByPrefab(prefab,null);
        }

        public void DespawnLast()
        {
            // Before the first Spwan there is no pool for prefab, and nothing to release.
            var list = EIPool.GetPrefabPool(prefab)?.spawnedList;
            if( list!=null && list.Count > 0 )
            {
                // Releases index 0, the oldest spawned object, whatever the method name says.
                EIPool.Despawn(list[0]);
            }
        }
    }
}
