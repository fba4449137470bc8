/*
 * Shows go_on and hides go_off for true, the reverse for false, after waiting delay seconds of
 * real time.
 */
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    public class ToggleGameObjectSwitcher : ToggleSwitcher
    {
        public GameObject go_on;
        public GameObject go_off;
        public float delay;

        protected override void DOSwitch(bool value)
        {
            DOSwitch(value, delay);
        }

        protected override void DOSwitchInstacne(bool value)
        {
            // The instant path waits the same delay as the animated one.
            DOSwitch(value, delay);
        }

        protected async void DOSwitch(bool value, float delay)
        {
            await new WaitForSecondsRealtime(delay);

            go_on.SetActive(value);
            go_off.SetActive(!value);
        }
    }
}
