// Stand-in of TextMeshPro (TMPro): TMP_Text/TextMeshProUGUI (text, size estimate), TMP_InputField and TMP_Dropdown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] internal string m_text = "";
        [SerializeField] internal float m_fontSize = 36f;
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        // Width of the longest line; height of the lines wrapped at the current rect width.
        public float preferredWidth => TextLayout.Width(m_text, m_fontSize);
        public float preferredHeight => TextLayout.Height(m_text, m_fontSize, TextLayout.WrapWidth(this));
    }

    public class TextMeshProUGUI : TMP_Text { }

    // text shows in textComponent when one is set; onValueChanged fires on a change of text unless set without notify.
    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] internal string m_Text = "";
        public TMP_Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        /// <summary>
        /// TextMeshPro's input field also takes typing, with a caret, a character limit and
        /// onEndEdit; here text changes only through text or SetTextWithoutNotify.
        /// </summary>
        void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_Text == value) return;
            m_Text = value;
            if (textComponent) textComponent.text = value;
            if (sendCallback) onValueChanged.Invoke(value);
        }
    }

    // captionText (when set) shows the selected option's text; setting value (clamped to the options) fires onValueChanged when it changes.
    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] internal string m_Text;
            public OptionData() { }
            public string text { get => m_Text; set => m_Text = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public TMP_Text captionText;
        [SerializeField] internal List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] internal int m_Value;
        [NonSerialized] bool expanded;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }
        public void RefreshShownValue()
        {
            if (captionText) captionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
        }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        public bool IsExpanded => expanded;
        /// <summary>
        /// TextMeshPro's Show builds a clickable option list; here it only sets the expanded flag,
        /// so a choice is made only by setting value.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) expanded = true; }
        public void Hide() => expanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) { if (expanded) Hide(); else Show(); }
        protected override void OnDisable() { expanded = false; base.OnDisable(); }
    }
}
