/*
 * Fans one float out to a list of FloatSwitchers and then raises evt_OnValueChange with it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace EvlaLio.Plugins.UIEngine
{
    public class FloatSwitcherHandler : MonoBehaviour
    {
        #region 外部数据
        public float value;
        public List<FloatSwitcher> switchers;
        public UnityEvent<float> evt_OnValueChange;
        #endregion

        #region API
        public void SetValue(float value)
        {
            this.value = value;
            foreach (var switcher in switchers)
            {
                // DOSwitch is called directly, so each switcher's own value property keeps its old
                // number.
                switcher.DOSwitch(value);
            }
            evt_OnValueChange?.Invoke(value);
        }
        #endregion

        public void FindSwitchersInChildren()
        {
            // Only components on active objects are found.
            switchers = GetComponentsInChildren<FloatSwitcher>().ToList();
        }
    }
}
