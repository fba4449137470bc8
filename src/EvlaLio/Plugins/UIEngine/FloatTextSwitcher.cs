/*
 * Writes a float as text into a UITextTarget found on this object or its children.
 */
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    public class FloatTextSwitcher : FloatSwitcher
    {
        [HideInInspector]
        [SerializeField]
        private UITextTarget _textTarget;

        public bool usePercent;

        public UITextTarget textTarget
        {
            get
            {
                if (!_textTarget)
                {
                    _textTarget = GetComponentInChildren<UITextTarget>();
                }
                return _textTarget;
            }
            set => _textTarget = value;
        }
        public override void DOSwitch(float value)
        {
            if (textTarget)
            {
                // float.ToString uses the current culture, so 0.5 may read "0,5" in some locales;
                // with no target found, nothing is written.
                textTarget.text = value.ToString();
            }
        }
    }
}
