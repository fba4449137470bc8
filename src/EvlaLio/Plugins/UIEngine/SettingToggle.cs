/*
 * Extends Toggle with Always events and an optional ToggleSwitcherHandler. These fire on user
 * changes once Init has hooked onValueChanged, and on silent sets through SetValueWithoutNotify or
 * the hiding SetIsOnWithoutNotify. With initOnEnable set, enabling reapplies isOn the same way.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    public class SettingToggle : Toggle
    {
        #region 外部数据
        public bool initOnEnable;
        public float duration = 0.1f;
        public UnityEvent<bool> onValueChanged_Always;

        public UnityEvent onValueChanged_Always_true;
        public UnityEvent onValueChanged_Always_false;
        public ToggleSwitcherHandler toggleSwitcher;

        private bool isInited = false;
        #endregion
        public new void SetValueWithoutNotify(bool value)
        {
            // base is needed: SetIsOnWithoutNotify here routes back to this method, so an
            // unqualified call would recurse forever.
            base.SetIsOnWithoutNotify(value);
            TriggerAlwaysEvent(value);
        }
        /// <summary>
        /// Hides Toggle's method; through a Toggle reference only the base runs and no Always
        /// events fire.
        /// </summary>
        public new void SetIsOnWithoutNotify(bool value)
        {
            SetValueWithoutNotify(value);
        }

        private void TriggerAlwaysEvent(bool value)
        {
            onValueChanged_Always.Invoke(value);
            if (value)
            {
                onValueChanged_Always_true.Invoke();
            }
            else
            {
                onValueChanged_Always_false.Invoke();
            }
            if (toggleSwitcher)
            {
                toggleSwitcher.SetValue(value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (initOnEnable)
            {
                SetInitValue(isOn);
            }
        }

        public void SetInitValue(bool value)
        {
            Init();
            SetValueWithoutNotify(value);
        }

        public void Init()
        {
            if (isInited)
            {
                return;
            }

            isInited = true;

            // The guard keeps the listener from being added twice.
            onValueChanged.AddListener(TriggerAlwaysEvent);
        }
    }
}
