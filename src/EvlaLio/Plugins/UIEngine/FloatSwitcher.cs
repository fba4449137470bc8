/*
 * Base for components that show a float: assigning value stores it and then calls the subclass's
 * DOSwitch with it.
 */
using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    public abstract class FloatSwitcher : MonoBehaviour
    {
        protected float _value;

        public abstract void DOSwitch(float value);

        public float value
        {
            get => _value;
            set
            {
                _value = value;
                DOSwitch(value);
            }
        }
    }
}
