/*
 * Holds the shared item prefab; Awake stores the most recently awakened manager in the static
 * instance.
 */
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    public class FactoryManager : MonoBehaviour
    {
        public static FactoryManager instance;

        public FactoryItem item_pre;

        private void Awake()
        {
            instance = this;
        }
    }
}
