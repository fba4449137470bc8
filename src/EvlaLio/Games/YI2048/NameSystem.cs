/*
 * Builds random names from a first part and a second part that are taken from the same
 * NameStructType.
 */
using System.Collections.Generic;
using UnityEngine;
namespace EvlaLio.Games.YI2048
{
    public class NameSystem : MonoBehaviour
    {

        public NameStructType[] nameTypes;
        public string GetRandomName()
        {
            // Each type is weighted by how many first parts it has, so with 3 and 1 entries the
            // weights are 3 and 1.
            List<int> weights = new List<int>();
            foreach (var type in nameTypes)
            {
                weights.Add(type.type_A.Length);
            }
            var index = weights.GetWeightsRandomIndex();
            var type_A = nameTypes[index].type_A.GetRandomItem<string>();
            var type_B = nameTypes[index].type_B.GetRandomItem<string>();
            return type_A + type_B;
        }
    }
    [System.Serializable]
    public class NameStructType
    {
        public string[] type_A;
        public string[] type_B;
    }
}
