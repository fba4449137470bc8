// Stand-in of Unity's UI (UnityEngine.UI): Graphic, Image, Text, Selectable, Button, Toggle, Slider, layout groups and CanvasScaler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Text size estimate shared with TMPro: a CJK glyph is fontSize wide, others 0.6*fontSize; a line is 1.2*fontSize high; tags are not counted.
    internal static class TextLayout
    {
        static float CharWidth(char c, float size) => (c >= 0x2E80 ? 1f : 0.6f) * size;
        static string Plain(string s) => Regex.Replace(s ?? "", "<[^>]*>", "");
        internal static float Width(string s, float size) => Plain(s).Split('\n').Max(l => l.Sum(c => CharWidth(c, size)));
        // Lines after wrapping at wrapWidth (no wrapping when it is <= 0).
        internal static float Height(string s, float size, float wrapWidth)
        {
            var p = Plain(s);
            if (p.Length == 0) return 0f;
            int lines = 0;
            foreach (var line in p.Split('\n'))
            {
                lines++;
                float x = 0f;
                foreach (var c in line)
                {
                    float w = CharWidth(c, size);
                    if (wrapWidth > 0f && x > 0f && x + w > wrapWidth + 0.01f) { lines++; x = 0f; }
                    x += w;
                }
            }
            return lines * size * 1.2f;
        }
        internal static float WrapWidth(Graphic g) => g.rectTransform != null ? g.rectTransform.rect.width : 0f;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] internal Color m_Color = Color.white;
        [SerializeField] internal Material m_Material;
        [SerializeField] internal bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] internal string m_Text = "";
        [SerializeField] internal int m_FontSize = 14;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public virtual float preferredWidth => TextLayout.Width(m_Text, m_FontSize);
        public virtual float preferredHeight => TextLayout.Height(m_Text, m_FontSize, TextLayout.WrapWidth(this));
    }

    // Takes the press, as Unity's does, so a press on it never reaches a handler above it.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] internal bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>
        /// Unity's IsInteractable also returns false while a parent CanvasGroup has interactable
        /// turned off; this stub reads only its own flag.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    // onClick fires on a left click only while the button is active, enabled and interactable.
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        /// <summary>
        /// Unity's Button also handles submit events (ISubmitHandler), so a submit key can click
        /// it; in this stub only a pointer click fires onClick.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] internal bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    // A press or drag sets the value from the pointer's place along the slider, left to right.
    public class Slider : Selectable, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] internal float m_MinValue, m_MaxValue = 1f, m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); } }
        public virtual float value { get => m_Value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
        protected override void OnEnable() { base.OnEnable(); Set(m_Value, false); }
        protected virtual void Update() { }
        public override void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            // Unity measures the pointer along its handle or fill container, does not move without
            // one, and honours direction and wholeNumbers; this stub uses the slider's own world
            // rect, always left to right, with no rounding.
            var r = EventSystem.WorldRect((RectTransform)transform);
            normalizedValue = Mathf.InverseLerp(r.xMin, r.xMax, eventData.position.x);
        }
    }

    // Layout groups place their active children (upper-left aligned, no padding) after Update, as Unity's layout rebuild does before drawing.
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        protected List<RectTransform> Children => transform.Cast<Transform>().OfType<RectTransform>().Where(t => t.gameObject.activeSelf).ToList();
        protected Rect Area => ((RectTransform)transform).rect;
        /// <summary>
        /// Unity's horizontal and vertical groups can also size their children (childControlWidth,
        /// childControlHeight, childForceExpand); here each child keeps its own rect size and is
        /// only moved.
        /// </summary>
        protected static void Place(RectTransform c, float left, float top)
        {
            var r = c.rect;
            c.localPosition = new Vector3(left - r.xMin, top - r.yMax, c.localPosition.z);
        }
        public abstract void SetLayout();
        protected virtual void LateUpdate() => SetLayout();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] internal float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        protected abstract bool Vertical { get; }
        public override void SetLayout()
        {
            var a = Area;
            float x = a.xMin, y = a.yMax;
            foreach (var c in Children)
            {
                Place(c, x, y);
                if (Vertical) y -= c.rect.height + m_Spacing; else x += c.rect.width + m_Spacing;
            }
        }
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override bool Vertical => true; }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected override bool Vertical => false; }

    // A root Canvas with a CanvasScaler is sized and placed as Unity's overlay canvas: centred on the screen, sizeDelta = screen / scale, localScale = scale.
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unity also has ConstantPixelSize (value 0, its default) and ConstantPhysicalSize; here
        /// the default 0 has no name and, like ConstantPixelSize, uses scaleFactor as set.
        /// </summary>
        public enum ScaleMode { ScaleWithScreenSize = 1 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public ScaleMode uiScaleMode;
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float scaleFactor = 1f;

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() => Handle();
        void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || !(transform is RectTransform rt)) return;
            float w = Screen.width, h = Screen.height, s = scaleFactor;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0f && referenceResolution.y > 0f)
            {
                float sx = w / referenceResolution.x, sy = h / referenceResolution.y;
                s = screenMatchMode == ScreenMatchMode.Expand ? Mathf.Min(sx, sy)
                  : screenMatchMode == ScreenMatchMode.Shrink ? Mathf.Max(sx, sy)
                  : Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(sx, 2f), Mathf.Log(sy, 2f), matchWidthOrHeight));
            }
            canvas.scaleFactor = s;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(w / s, h / s);
            rt.localScale = new Vector3(s, s, s);
            rt.localPosition = new Vector3(w / 2f, h / 2f, 0f);
        }
    }
}
