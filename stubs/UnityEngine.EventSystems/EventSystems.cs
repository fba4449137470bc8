// Stand-in of Unity's event system (UnityEngine.EventSystems): EventSystem with a rect hit test, pointer data, handler interfaces, EventTrigger, and PointerInput (the host's input module).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) => this.eventSystem = eventSystem;
        public EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only the left button exists here; Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public int index;
        public int depth;
        public Vector2 screenPosition;
        public Vector3 worldPosition;
        public bool isValid => gameObject != null;
        public override string ToString() => gameObject ? $"{gameObject.name} (index {index})" : "(none)";
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        // The enabled EventSystem; when the scene has none, one is made on first use.
        public static EventSystem current
        {
            get
            {
                // Unity's EventSystem.current gives null when no event system is enabled; this
                // stub finds one or creates a new EventSystem object instead.
                if (!s_Current || !s_Current.isActiveAndEnabled)
                    s_Current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
            set => s_Current = value;
        }
        public int pixelDragThreshold = 10;

        protected override void OnEnable() { base.OnEnable(); if (!s_Current || !s_Current.isActiveAndEnabled) s_Current = this; }
        protected override void OnDisable() { if (s_Current == (object)this) s_Current = null; base.OnDisable(); }

        // Hit test of every active, enabled Graphic with raycastTarget whose world rect holds the position (not under a CanvasGroup that blocks no raycasts); topmost (drawn last) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Unity asks each raycaster (a GraphicRaycaster per canvas, with its camera, canvas
            // sort order, masks and alpha hit testing); this stub tests plain world rects of all
            // graphics, so clipping masks and canvas sort order play no part, and a CanvasGroup's
            // ignoreParentGroups does not stop the search upward.
            raycastResults.Clear();
            var hits = FindObjectsOfType<Graphic>()
                .Where(g => g.isActiveAndEnabled && g.raycastTarget && g.rectTransform != null && WorldRect(g.rectTransform).Contains(eventData.position)
                    && !g.GetComponentsInParent<CanvasGroup>().Any(cg => cg.enabled && !cg.blocksRaycasts))
                .Select(g => (g, key: DrawOrder(g.transform))).ToList();
            hits.Sort((a, b) => Compare(b.key, a.key));
            for (int i = 0; i < hits.Count; i++)
                raycastResults.Add(new RaycastResult { gameObject = hits[i].g.gameObject, index = i, depth = hits[i].key.Count, screenPosition = eventData.position, worldPosition = eventData.position });
        }

        internal static Rect WorldRect(RectTransform rt)
        {
            var c = new Vector3[4];
            rt.GetWorldCorners(c);
            float x0 = c.Min(v => v.x), x1 = c.Max(v => v.x), y0 = c.Min(v => v.y), y1 = c.Max(v => v.y);
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
        // Sibling indices from the root down: a later sibling, or a child after its parent, is drawn on top.
        static List<int> DrawOrder(Transform t)
        {
            var k = new List<int>();
            for (; t != null; t = t.parent) k.Insert(0, t.GetSiblingIndex());
            return k;
        }
        static int Compare(List<int> a, List<int> b)
        {
            for (int i = 0; i < Math.Min(a.Count, b.Count); i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }
    }

    public enum EventTriggerType
    {
        /// <summary>
        /// Unity's enum also has Scroll, UpdateSelected, Select, Deselect and Move (7 to 11) and
        /// Submit and Cancel (15, 16); the members kept here use Unity's numbers, and EventTrigger
        /// has no handlers for the missing ones.
        /// </summary>
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6,
        InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            if (triggers == null) return;
            foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback?.Invoke(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => Execute(EventTriggerType.InitializePotentialDrag, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
    }

    // Host API: delivers a pointer gesture the way Unity's input module does (handlers found up the hierarchy, as ExecuteEvents.ExecuteHierarchy).
    // Each call also sets the mouse in Input (button down and up, at the press position) for the next Player.Frame, so code that polls Input sees the tap;
    // the events themselves are delivered at once. Positions are screen pixels (= world x/y of the UI).
    public static class PointerInput
    {
        // Centre of a UI object's world rect (its position if it has no RectTransform).
        public static Vector2 ScreenPoint(GameObject go) =>
            go.transform is RectTransform rt ? EventSystem.WorldRect(rt).center : (Vector2)go.transform.position;

        // Everything under a screen point, topmost first.
        public static List<RaycastResult> RaycastAt(Vector2 screenPos)
        {
            var list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = screenPos }, list);
            return list;
        }

        // Click on a given object (pressed at its centre): enter, down, up, click, exit. Returns the object that took the click, or null.
        public static GameObject Click(GameObject target) => Tap(target, ScreenPoint(target));

        // Drag from one screen point to another in `steps` moves: down, (potential drag), begin drag past the threshold, drag, up, click if still eligible, end drag.
        // A null target means whatever is topmost at `from`.
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps = 5)
        {
            var es = EventSystem.current;
            var hit = target ? default(RaycastResult) : RaycastAt(from).FirstOrDefault();
            target = target ? target : hit.gameObject;
            Input.SetMouse(from, isDown: true, isUp: true);
            var e = Down(es, target, from, hit);
            if (target == null) return;
            Vector2 last = from;
            for (int i = 1; i <= Math.Max(1, steps); i++)
            {
                var p = Vector2.Lerp(from, to, i / (float)Math.Max(1, steps));
                e.delta = p - last; e.position = p; last = p;
                // Unlike Unity's input module, no raycast is made while the pointer moves, so
                // hovered objects, enter and exit events and pointerCurrentRaycast stay as they
                // were at the press.
                if (e.pointerDrag && !e.dragging && (!e.useDragThreshold || (e.pressPosition - p).sqrMagnitude >= es.pixelDragThreshold * es.pixelDragThreshold))
                {
                    Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                    e.dragging = true;
                }
                if (e.dragging)
                {
                    if (e.pointerPress != e.pointerDrag)
                    {
                        Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                        e.eligibleForClick = false; e.pointerPress = null; e.rawPointerPress = null;
                    }
                    Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
                }
            }
            e.delta = Vector2.zero;
            Up(e, target);
        }

        static GameObject Tap(GameObject target, Vector2 pos)
        {
            Input.SetMouse(pos, isDown: true, isUp: true);
            if (target == null) return null;
            var e = Down(EventSystem.current, target, pos, default);
            return Up(e, target);
        }

        static PointerEventData Down(EventSystem es, GameObject target, Vector2 pos, RaycastResult hit)
        {
            if (!hit.isValid && target) hit = new RaycastResult { gameObject = target, screenPosition = pos, worldPosition = pos };
            var e = new PointerEventData(es) { position = pos, pressPosition = pos, pointerCurrentRaycast = hit, pointerPressRaycast = hit, button = PointerEventData.InputButton.Left, eligibleForClick = true, clickCount = 1, clickTime = Time.unscaledTime };
            if (target == null) return e;
            for (var t = target.transform; t != null; t = t.parent)
            {
                e.hovered.Add(t.gameObject);
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e));
            }
            e.pointerEnter = target;
            var pressed = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(e)) ?? GetEventHandler<IPointerClickHandler>(target);
            e.pointerPress = pressed; e.rawPointerPress = target;
            e.pointerDrag = GetEventHandler<IDragHandler>(target);
            if (e.pointerDrag) Execute<IInitializePotentialDragHandler>(e.pointerDrag, h => h.OnInitializePotentialDrag(e));
            return e;
        }

        static GameObject Up(PointerEventData e, GameObject target)
        {
            GameObject clicked = null;
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            // Unity takes the click handler and the drop receiver from the object under the
            // pointer at release; here both come from the pressed target, wherever the pointer
            // ends.
            var upHandler = GetEventHandler<IPointerClickHandler>(target);
            if (e.pointerPress && e.pointerPress == upHandler && e.eligibleForClick)
            {
                clicked = e.pointerPress;
                Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            }
            else if (e.pointerDrag && e.dragging) ExecuteHierarchy<IDropHandler>(target, h => h.OnDrop(e));
            e.eligibleForClick = false; e.pointerPress = null; e.rawPointerPress = null;
            if (e.pointerDrag && e.dragging) Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.dragging = false; e.pointerDrag = null;
            // Exit goes to every hovered object on release, as Unity does when a touch ends, not
            // as for a mouse that stays over the object.
            foreach (var g in e.hovered.ToList()) Execute<IPointerExitHandler>(g, h => h.OnPointerExit(e));
            e.hovered.Clear(); e.pointerEnter = null;
            return clicked;
        }

        // As ExecuteEvents: only components that are active and enabled receive; a throwing handler is logged.
        static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler =>
            go && go.activeInHierarchy ? go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList() : new List<T>();
        static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            var hs = Handlers<T>(go);
            foreach (var h in hs) { try { call(h); } catch (Exception ex) { Debug.LogException(ex); } }
            return hs.Count > 0;
        }
        static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent) if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }
        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            var h = GetEventHandler<T>(go);
            if (h) Execute(h, call);
            return h;
        }
    }
}
