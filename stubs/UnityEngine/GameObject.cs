// Stand-in of the Unity engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour (lifecycle, components, messages, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool activeSelfF = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null, false) { }
        public GameObject(string name, params Type[] components) : this(name, components?.FirstOrDefault(t => typeof(RectTransform).IsAssignableFrom(t)), false)
        {
            foreach (var t in components ?? Type.EmptyTypes)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool detached)
        {
            this.name = name;
            tr = transformType != null ? (Transform)Activator.CreateInstance(transformType, true) : new Transform();
            tr.gameObject = this;
            comps.Add(tr);
            if (!detached) Player.roots.Add(tr);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfF;
        public bool activeInHierarchy => !destroyed && activeSelfF && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);
        /// <summary>
        /// Unity's tag setter throws when the tag is not defined in the project; this stub stores
        /// any string.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public void SetActive(bool value)
        {
            if (activeSelfF == value) return;
            activeSelfF = value;
            Player.RefreshActive(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(tr)) return tr;
                var nt = (Transform)Activator.CreateInstance(type, true);
                nt.gameObject = this;
                tr.ReplaceWith(nt);
                comps[0] = nt; tr = nt;
                return nt;
            }
            // Only the first type named in each RequireComponent is added here; Unity adds each of
            // the up to three types the attribute can name.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = CreateComponent(type);
            c.gameObject = this;
            Serializer.FillNulls(c);
            comps.Add(c);
            Player.OnComponentAttached(c);
            Player.RefreshComponent(c);
            return c;
        }

        internal static Component CreateComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException($"AddComponent: {type} is not a concrete Component");
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var c = ctor != null ? (Component)ctor.Invoke(null) : (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.Register();
            if (c is Behaviour b && ctor == null) b.enabledF = true;
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (var ch in tr.children.ToList())
                foreach (var g in ch.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => SelfAndAncestors(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => SelfAndAncestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        // ---- messages (reach private methods; not sent to inactive objects) ----
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in SelfAndDescendants(false).ToList()) any |= g.Message(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }
        bool Message(string methodName, object value)
        {
            bool any = false;
            foreach (var c in comps.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                var m = Player.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                Player.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return any;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectF;
        internal bool awoken, live, started;

        public GameObject gameObject { get => gameObjectF; internal set => gameObjectF = value; }
        public Transform transform => gameObjectF?.tr;
        public override string name { get => gameObjectF != null ? gameObjectF.name : base.name; set { if (gameObjectF != null) gameObjectF.name = value; else base.name = value; } }
        internal virtual bool EnabledSelf => true;

        public T GetComponent<T>() => gameObjectF.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectF.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectF.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObjectF.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectF.GetComponentsInParent<T>(includeInactive);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectF.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledF = true;
        public bool enabled
        {
            get => enabledF;
            set { if (enabledF == value) return; enabledF = value; if (gameObjectF != null) Player.RefreshComponent(this); }
        }
        internal override bool EnabledSelf => enabledF;
        public bool isActiveAndEnabled => live;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Player.FindMethod(GetType(), methodName, value);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Player.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) => Player.StopCoroutines(this, c => c.methodName == methodName);
    }
}
