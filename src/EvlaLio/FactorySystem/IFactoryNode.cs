/*
 * Each factory node exposes input, output and store slots, each with a grid position and one item;
 * nodes return null for slots they lack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    [System.Serializable]
    public class FactoryNodeInterface
    {
        public Vector2Int pos;
        public FactoryItemData itemDatas;
    }

    public interface IFactoryNode
    {
        List<FactoryNodeInterface> inputs { get; }
        FactoryNodeInterface output { get; }
        FactoryNodeInterface store { get; }
    }
}
