/*
 * Moves a transform, by default this one, to the world position, local scale and Euler angles of
 * pos_on or pos_off. The instant path jumps there at once; the animated path uses DOMove, DOScale
 * and DORotate with duration and ease.
 */
using DG.Tweening;
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    public class ToggleTransformSwitcher : ToggleSwitcher
    {
        #region 外部数据
        public float duration = 0.1f;
        public Ease ease = Ease.OutSine;
        [HideInInspector]
        public Transform _mover;
        public Transform pos_on;
        public Transform pos_off;
        #endregion

        public Transform mover
        {
            get
            {
                if (!_mover)
                {
                    _mover = transform;
                }
                return _mover;
            }
            set => _mover = value;
        }
        protected override void DOSwitch(bool value)
        {
            DOSwitch(value, duration, ease);
        }

        protected override void DOSwitchInstacne(bool value)
        {
            if (mover)
            {
                // The local named transform hides the component's transform property inside this
                // block.
                var transform = value ? pos_on : pos_off;
                mover.transform.position = transform.position;
                mover.transform.localScale = transform.localScale;
                mover.transform.eulerAngles = transform.eulerAngles;
            }
        }

        private void DOSwitch(bool value, float duration, Ease ease)
        {
            if (mover)
            {
                var transform = value ? pos_on : pos_off;
                // The three tweens run side by side; DORotate turns toward the target's world
                // Euler angles.
                mover.DOMove(transform.position, duration).SetEase(ease);
                mover.DOScale(transform.localScale, duration).SetEase(ease);
                mover.DORotate(transform.eulerAngles, duration).SetEase(ease);
            }
        }
    }
}
