/*
 * Picks one option by index from a list and reports it. Every value change is normalised with
 * GetCiycleIndex when isLoopSelector is on and with GetClampIndex otherwise. The value setter
 * raises onValueChanged; both it and SetValueWithoutNotify then raise the Always events, which
 * pass the index, the option name and, for indices 0 to 2, a dedicated event, and which update
 * defualt_tmp_text. Next and Pre step by one through the setter.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.UIEngine
{
    public class SettingSelector : MonoBehaviour
    {
        #region 外部数据
        /// <summary>
        /// Starts with two options, so a fresh component has something to select.
        /// </summary>
        public List<Option> options = new List<Option>
        {
            new Option { optionName = "Option 1" },
            new Option { optionName = "Option 2" }
        };
        public UnityEvent<int> onValueChanged;
        public UnityEvent<int> onValueChanged_Always;
        public UnityEvent<string> onValueChanged_Always_string;

        public UnityEvent onValueChanged_Always_0;
        public UnityEvent onValueChanged_Always_1;
        public UnityEvent onValueChanged_Always_2;

        public bool initOnEnable;
        public bool isLoopSelector = true;
        public TMP_Text defualt_tmp_text;

        private int _value;
        public int value
        {
            get => _value;
            set
            {
                // With no options, the value stays as it was and no event fires.
                if (options.Count == 0)
                {
                    Debug.Log("selector没有设置选项");
                    return;
                }
                if (isLoopSelector)
                {
                    _value = options.GetCiycleIndex(value);
                }
                else
                {
                    _value = options.GetClampIndex(value);
                }

                onValueChanged.Invoke(_value);
                TriggerAlwaysEvent(_value);
            }
        }
        #endregion
        public Option currentOption
        {
            get
            {
                if (options.Count == 0)
                {
                    return null;
                }
                return options[value];
            }
        }
        public bool hasPre
        {
            // Example without looping and with three options: value 0 blocks Pre and value 2
            // blocks Next; with no options, both are false.
            get => isLoopSelector || (options.Count > 0 && value != 0);
        }
        public bool hasNext
        {
            get => isLoopSelector || (options.Count > 0 && value != (options.Count - 1));
        }
        public void SetValueWithoutNotify(int value)
        {
            if (options.Count == 0)
            {
                Debug.Log("selector没有设置选项");
                return;
            }
            if (isLoopSelector)
            {
                _value = options.GetCiycleIndex(value);
            }
            else
            {
                _value = options.GetClampIndex(value);
            }
            TriggerAlwaysEvent(_value);
        }

        private void TriggerAlwaysEvent(int value)
        {
            if (options.Count == 0)
            {
                Debug.Log("selector没有设置选项");
                return;
            }
            onValueChanged_Always.Invoke(value);
            // currentOption reads the value property, which callers have already stored, so the
            // name matches the index passed in.
            onValueChanged_Always_string.Invoke(currentOption.optionName);

            // Indices above 2 raise no numbered event.
            switch (value)
            {
                case 0:
                    onValueChanged_Always_0.Invoke();
                    break;
                case 1:
                    onValueChanged_Always_1.Invoke();
                    break;
                case 2:
                    onValueChanged_Always_2.Invoke();
                    break;
            }
            if (defualt_tmp_text)
            {
                defualt_tmp_text.text = currentOption.optionName;
            }
        }

        public void Next()
        {
            if (!hasNext)
            {
                return;
            }
            value++;
        }

        public void Pre()
        {
            if (!hasPre)
            {
                return;
            }
            value--;
        }

        private void OnEnable()
        {
            if (initOnEnable)
            {
                // Reapplies the stored value without onValueChanged, so only the Always events
                // fire and the label is refreshed.
                SetInitValue(value);
            }
        }

        public void SetInitValue(int value)
        {
            SetValueWithoutNotify(value);
        }

        #region 类型
        /// <summary>
        /// Serializable, so Unity can store and show the option list in the Inspector.
        /// </summary>
        [System.Serializable]
        public class Option
        {
            public string optionName;
        }
        #endregion
    }
}
