/*
 * Switches a UIColorTarget on the same object between color_on and color_off. The animated path
 * tweens over duration through DOColor, and the instant path sets the color directly.
 */
using DG.Tweening;
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{

    public class ToggleColorSwitcher : ToggleSwitcher
    {
        #region 外部数据
        public float duration = 0.1f;
        public Color color_on = Color.green;
        public Color color_off = Color.red;

        private UIColorTarget _colorTarget;
        public UIColorTarget colorTarget
        {
            get
            {
                if (!_colorTarget)
                {
                    // Only this object is searched; with no target, both paths do nothing.
                    _colorTarget = GetComponent<UIColorTarget>();
                }
                return _colorTarget;
            }
            set => _colorTarget = value;
        }
        #endregion

        #region API
        protected override void DOSwitch(bool value)
        {
            DOSwitch(value, duration);
        }

        protected override void DOSwitchInstacne(bool value)
        {
            Color color = value ? color_on : color_off;

            if (colorTarget)
            {
                colorTarget.color = color;
            }
        }

        private void DOSwitch(bool value, float duration)
        {
            Color color = value ? color_on : color_off;

            if (colorTarget)
            {
                // Example: value false with a duration of 0.1 fades to color_off over 0.1 seconds.
                colorTarget.DOColor(color, duration);
            }
        }
        #endregion

    }
}
