/*
 * Component whose Start and Update bodies are empty.
 */
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    public class Transfer : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
