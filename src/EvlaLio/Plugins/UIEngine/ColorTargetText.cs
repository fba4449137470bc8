/*
 * Exposes the color of the legacy UI Text on the same object through UIColorTarget, so switchers
 * and DOColor change the text color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    [RequireComponent(typeof(Text))]
    public class ColorTargetText : UIColorTarget
    {
        private Text _text;
        public override Color color
        {
            get => text.color;
            set => text.color = value;
        }

        public Text text
        {
            get
            {
                // Cached after the first lookup.
                if (!_text)
                {
                    _text = GetComponent<Text>();
                }
                return _text;
            }
            set => _text = value;
        }
    }
}
