/*
 * Base for two-state switchers. Assigning value stores it, runs the subclass's animated DOSwitch
 * and raises the plain events, while SetValueInstance uses the instant path and the Instance
 * events. Subclasses supply only the two switch methods.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.UIEngine
{
    public abstract class ToggleSwitcher : MonoBehaviour
    {
        #region API
        /// <summary>
        /// Serialized but hidden, so the last state is saved with the component without being
        /// editable in the Inspector.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        protected bool _value;
        public virtual bool value
        {
            get => _value;
            // Every assignment switches and fires evt_OnValueChanged plus the On or Off event,
            // even when the value is unchanged.
            set
            {
                _value = value;
                DOSwitch(_value);
                evt_OnValueChanged.Invoke(_value);
                if (_value)
                {
                    evt_OnValueChanged_On.Invoke();
                }
                else
                {
                    evt_OnValueChanged_Off.Invoke();
                }
            }
        }
        #endregion
        #region API
        /// <summary>
        /// Stores the value, switches at once through DOSwitchInstacne and raises the Instance
        /// events.
        /// </summary>
        public virtual void SetValueInstance(bool value)
        {
            _value = value;
            DOSwitchInstacne(_value);
            evt_OnValueChanged_Instance.Invoke(_value);
            if (_value)
            {
                evt_OnValueChanged_Instance_On.Invoke();
            }
            else
            {
                evt_OnValueChanged_Instance_Off.Invoke();
            }
        }
        #endregion
        #region 功能函数
        protected abstract void DOSwitch(bool value);
        protected abstract void DOSwitchInstacne(bool value);
        #endregion
        #region 扩展API
        public virtual void SwitchValue()
        {
            // Flipping through the setter uses the animated path and raises the plain events.
            value = !value;
        }
        #endregion

        #region evt

        public UnityEvent<bool> evt_OnValueChanged;
        public UnityEvent evt_OnValueChanged_On;
        public UnityEvent evt_OnValueChanged_Off;
        /// <summary>
        /// Space only adds a gap before the Instance events in the Inspector.
        /// </summary>
        [Space]
        public UnityEvent<bool> evt_OnValueChanged_Instance;
        public UnityEvent evt_OnValueChanged_Instance_On;
        public UnityEvent evt_OnValueChanged_Instance_Off;
        #endregion
    }
}
