/*
 * Pushes one bool to a list of ToggleSwitchers through their value setters, so each one runs its
 * animated switch and its events. It then raises its own change event and the On or Off event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.UIEngine
{

    public class ToggleSwitcherHandler : MonoBehaviour
    {
        #region 外部数据
        public bool value;
        public List<ToggleSwitcher> switchers;
        public UnityEvent<bool> evt_OnValueChange;
        public UnityEvent evt_OnValueChange_On;
        public UnityEvent evt_OnValueChange_Off;

        #endregion

        #region API
        public void SetValue(bool value)
        {
            this.value = value;
            foreach (var switcher in switchers)
            {
                // Destroyed or empty entries are skipped.
                if (switcher)
                {
                    switcher.value = value;
                }
            }
            evt_OnValueChange?.Invoke(value);

            if (value)
            {
                evt_OnValueChange_On.Invoke();
            }
            else
            {
                evt_OnValueChange_Off.Invoke();
            }
        }
        #endregion
        public void FindSwitchersInChildren()
        {
            // Only switchers on active objects are collected.
            switchers = GetComponentsInChildren<ToggleSwitcher>().ToList();
        }
    }
}
