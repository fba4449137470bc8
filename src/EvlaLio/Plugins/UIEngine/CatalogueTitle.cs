/*
 * Marks one title as selected or not and raises its events. ToSelectThisTitle routes selection
 * through the owning Catalogue, so the previous title is deselected first. The Catalogue fills the
 * catalogue field in its Init.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    public class CatalogueTitle : MonoBehaviour
    {
        public Catalogue catalogue;
        private bool _isSelected;
        public UnityEvent<bool> evt_onChangeSelected;
        public UnityEvent evt_onSelected;
        public UnityEvent evt_onDeselected;

        public bool isSelected
        {
            get => _isSelected;
            // Every assignment fires evt_onChangeSelected and then either the selected or the
            // deselected events, even when the value is unchanged.
            set
            {
                _isSelected = value;

                evt_onChangeSelected?.Invoke(_isSelected);

                if (_isSelected)
                {
                    OnTitleSelected();
                    evt_onSelected?.Invoke();
                }
                else
                {
                    OnTitleDiselected();
                    evt_onDeselected?.Invoke();
                }
            }
        }

        public void ToSelectThisTitle()
        {
            if (!catalogue)
            {
                return;
            }
            catalogue.SelectTitle(this);
        }

        /// <summary>
        /// Changes only the flag; no event fires and neither hook method runs.
        /// </summary>
        public void SetSelectedWithoutNotify(bool selected)
        {
            _isSelected = selected;
        }

        public void OnTitleSelected()
        {

        }

        public void OnTitleDiselected()
        {

        }
    }
}
