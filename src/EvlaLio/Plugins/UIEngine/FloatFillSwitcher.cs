/*
 * Shows a float as the fill amount of an Image found on this object or its children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    public class FloatFillSwitcher : FloatSwitcher
    {
        [HideInInspector]
        [SerializeField]
        private Image _image;
        public Image image
        {
            get
            {
                if (!_image)
                {
                    _image = GetComponentInChildren<Image>();
                }
                return _image;
            }
            set => _image = value;
        }

        public override void DOSwitch(float value)
        {
            // Image clamps fillAmount to 0..1, so 1.5 shows as full.
            image.fillAmount = value;
        }
    }
}
