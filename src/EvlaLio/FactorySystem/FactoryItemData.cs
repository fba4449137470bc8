/*
 * Defines items as ScriptableObject assets created from the editor's asset menu, plus a plain slot
 * record that pairs an item with a count and a maximum.
 */
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    [CreateAssetMenu(fileName = "new item", menuName = "EvlaLio/FactorySystem/new item")]
    public class FactoryItemData : ScriptableObject
    {
        public string ID;
        public string itemName;
        public string itemDescription;
        public string itemCatalogue;
        public Sprite icon;
    }

    public class FactoryItemSlotData
    {
        public int maxCount;
        public FactoryItemData itemData;
        public int count;
    }
}
