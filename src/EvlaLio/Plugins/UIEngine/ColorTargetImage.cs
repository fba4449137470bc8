/*
 * Exposes the color of the Image on the same object so a ToggleColorSwitcher, also required here,
 * can set or tween it through UIColorTarget.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(ToggleColorSwitcher))]
    public class ColorTargetImage : UIColorTarget
    {
        private Image _image;
        public override Color color
        {
            get => image.color;
            set => image.color = value;
        }

        public Image image
        {
            get
            {
                // The Image is looked up once and then cached.
                if (!_image)
                {
                    _image = GetComponent<Image>();
                }
                return _image;
            }
            set => _image = value;
        }
    }
}
