/*
 * Shows an item's icon on a UI Image; RefreshItem copies the sprite only when both references are
 * set, so callers rerun it after changing itemData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.FactorySystem
{
    public class FactoryItem : MonoBehaviour
    {
        public FactoryItemData itemData;
        public Image image_Icon;
        private void Start()
        {
            RefreshItem();
        }
        public void RefreshItem()
        {
            if (image_Icon && itemData) image_Icon.sprite = itemData.icon;
        }
    }
}
