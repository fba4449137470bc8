/*
 * Extends Slider with Always events that fire on user changes and on SetValueWithoutNotify, plus a
 * smoothed copy of the value. Each change raises the raw and normalized events at once and starts
 * a linear tween of value_smooth toward the new value. While that tween runs, Update raises the
 * smoothed events every frame, and completion raises them once more. SetInitValue instead snaps
 * value_smooth and fires all four events once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    public class SettingSlider : Slider
    {
        #region 外部数据
        public bool initOnEnable;
        public float duration = 0.1f;
        public UnityEvent<float> onValueChanged_Always;
        public UnityEvent<float> onValueChanged_Always_Normalized;
        public UnityEvent<float> onValueChanged_Always_Smooth;
        public UnityEvent<float> onValueChanged_Always_Normalized_Smooth;
        public float value_smooth;
        [Tooltip("将floatSwitchHandler脚本拖到onValueChanged_Always_Smooth事件里的效果是一样的")]
        public FloatSwitcherHandler smoothSwitcherHandler;

        private Tweener valueTweener;
        private bool isTweening = false;
        private bool isInited = false;
        #endregion

        #region 基本属性
        public float value_normalized_smooth => value_smooth.LinerTo01(minValue, maxValue);
        #endregion

        #region API
        /// <summary>
        /// Hides Slider's method; a call through a Slider reference runs only the base version and
        /// fires no Always events.
        /// </summary>
        public new void SetValueWithoutNotify(float value)
        {
            base.SetValueWithoutNotify(value);
            TriggerAlwaysEvent(value);
        }
        public void TriggerAlwaysEvent(float value)
        {
            onValueChanged_Always.Invoke(value);
            onValueChanged_Always_Normalized.Invoke(normalizedValue);

            //创建补间器
            if (valueTweener != null && valueTweener.active)
            {
                // Killing without completing skips the old tween's onComplete, so only the newest
                // target ends the smoothing.
                valueTweener.Kill();
            }
            // Example: value_smooth 0, a target of 1 and a duration of 0.1 give smoothed events
            // with rising values for 0.1 seconds, ending at 1.
            valueTweener = DOTween.To(() => value_smooth, x => value_smooth = x, value, duration).SetEase(Ease.Linear);
            isTweening = true;

            valueTweener.onComplete += () =>
            {
                isTweening = false;
                TriggerSmoothEvent();
            };
        }

        private void TriggerSmoothEvent()
        {
            onValueChanged_Always_Smooth.Invoke(value_smooth);
            onValueChanged_Always_Normalized_Smooth.Invoke(value_normalized_smooth);

            if (smoothSwitcherHandler)
            {
                smoothSwitcherHandler.SetValue(value_normalized_smooth);
            }
        }
        #endregion
        #region 生命周期
        protected override void Update()
        {
            base.Update();
            if (isTweening)
            {
                TriggerSmoothEvent();
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            if (initOnEnable)
            {
                SetInitValue(value);
            }
        }
        #endregion

        #region 功能函数
        public void SetInitValue(float value)
        {
            Init();

            // The slider clamps what it stores, while the events below receive the argument as
            // passed.
            base.SetValueWithoutNotify(value);

            this.value_smooth = value;

            onValueChanged_Always.Invoke(value);
            onValueChanged_Always_Normalized.Invoke(normalizedValue);
            onValueChanged_Always_Smooth.Invoke(value_smooth);
            onValueChanged_Always_Normalized_Smooth.Invoke(value_normalized_smooth);
        }

        public void Init()
        {
            if (isInited)
            {
                return;
            }

            isInited = true;
            // Until this listener is added, drags reach only onValueChanged; in this class Init is
            // called only from SetInitValue, which OnEnable calls when initOnEnable is set.
            onValueChanged.AddListener(TriggerAlwaysEvent);
        }
        #endregion
    }
}
