/*
 * Exposes the color of the TMP_Text on the same object through UIColorTarget, so color sets and
 * the inherited DOColor tween write straight to the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    [RequireComponent(typeof(TMP_Text))]
    public class ColorTargetTMPText : UIColorTarget
    {
        private TMP_Text _tmp_text;
        public override Color color
        {
            get => tmp_text.color;
            set => tmp_text.color = value;
        }

        public TMP_Text tmp_text
        {
            get
            {
                // Looked up once, then cached.
                if (!_tmp_text)
                {
                    _tmp_text = GetComponent<TMP_Text>();
                }
                return _tmp_text;
            }
            set => _tmp_text = value;
        }
    }
}
