// Stand-in of the Unity engine (UnityEngine): Object (null semantics, Destroy, Instantiate deep clone, Find) and the serializer rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum HideFlags { NotEditable = 8, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        internal int id;
        internal bool destroyed;
        string _name;

        public Object() => Register();
        internal void Register() { if (id != 0) return; id = ++nextId; Player.all.Add(this); }

        public virtual string name { get => _name ?? ""; set => _name = value; }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        // ---- destruction: queued to the end of the frame (t > 0: after t seconds of game time) ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Player.destroyQueue.Add((obj, Time.time + t));
        }
        /// <summary>
        /// This method is empty in this stub, so the target is handled like any other object; Unity
        /// marks it to survive scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- finding ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => Player.Find(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Player.Find(typeof(T), false).Cast<T>().ToArray();
        internal static Object[] Typed(Type type, IEnumerable<Object> items)
        {
            var list = items.ToList();
            var arr = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return (Object[])arr;
        }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);

        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.id = 0; c.destroyed = false; c.Register(); return c; }
    }

    // What Unity's serializer would keep: used by AddComponent/CreateInstance (fill nulls) and Instantiate (deep copy).
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        // Serialized fields of a type: public or [SerializeField], not static/const/readonly/[NonSerialized].
        // Types of the stand-in assembly keep all their own instance fields (their private state is the engine's serialized state),
        // except the bookkeeping of the engine base classes below.
        internal static FieldInfo[] Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var k = t; k != null && k != typeof(object) && !IsEngineBase(k); k = k.BaseType)
                    foreach (var fi in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsInitOnly || fi.IsDefined(typeof(NonSerializedAttribute))) continue;
                        bool inEngine = k.Assembly == engineAssembly;
                        if (!inEngine && !fi.IsPublic && !fi.IsDefined(typeof(SerializeField), true) && !fi.IsDefined(typeof(SerializeReference), true)) continue;
                        if (!inEngine && !IsSerializableType(fi.FieldType)) continue;
                        list.Add(fi);
                    }
                return fieldCache[t] = list.ToArray();
            }
        }
        static bool IsEngineBase(Type k) => k == typeof(Object) || k == typeof(Component) || k == typeof(Behaviour) || k == typeof(MonoBehaviour) || k == typeof(ScriptableObject) || k == typeof(Transform) || k == typeof(RectTransform);

        internal static bool IsSerializableType(Type t, int depth = 0)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays of arrays and lists of lists pass this check up to the depth limit, unlike
            // Unity, which does not serialize jagged arrays or nested containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.Assembly == engineAssembly) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsAbstract || t.IsGenericTypeDefinition || t == typeof(object)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool NeedsInstance(Type t) => !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && (t == typeof(string) || IsSerializableType(t)) && !t.IsAbstract;

        internal static object NewInstance(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            var o = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object uo) uo.Register();
            return o;
        }

        // AddComponent/CreateInstance: null serializable fields get fresh instances, recursing into [Serializable] classes.
        internal static void FillNulls(object obj, int depth = 0)
        {
            if (obj == null || depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var ft = f.FieldType;
                if (ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                if (obj.GetType().Assembly == engineAssembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !IsSerializableType(ft)) continue;
                var v = f.GetValue(obj);
                if (v == null && NeedsInstance(ft)) { try { v = NewInstance(ft); f.SetValue(obj, v); } catch (Exception) { continue; } }
                if (v != null && !(v is string) && !(v is IList) && !(v is UnityEventBase) && !(v is Object) && IsSerializableType(v.GetType()))
                    FillNulls(v, depth + 1);
            }
        }

        // Instantiate: deep copy of a serialized value; Objects inside the copied tree are re-pointed through map.
        internal static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var nl = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var e in src) nl.Add(Copy(e, map, depth + 1));
                return nl;
            }
            if (v is UnityEventBase ev) return ev.CloneFor();
            if (!IsSerializableType(t)) return v;
            object c;
            if (t.IsValueType) c = v; // boxed copy
            else { try { c = NewInstance(t); } catch (Exception) { return v; } }
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Serializer.NewInstance(original.GetType());
                    Serializer.CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                }
                else copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform))
                    Serializer.CopyFields(sc, pair.Value, map, 0);
            root.name = srcGo.name + "(Clone)";

            var rt = root.transform; var st = srcGo.transform;
            if (pos.HasValue)
            {
                rt.SetParentRaw(parent);
                rt.position = pos.Value; rt.rotation = rot.Value;
            }
            else if (parent == null || worldStays)
            {
                rt.SetParentRaw(parent);
                rt.position = st.position; rt.rotation = st.rotation;
            }
            else rt.SetParentRaw(parent);

            Player.RefreshActive(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? typeof(RectTransform) : null, detached: true);
            go.activeSelfF = src.activeSelf;
            go.tag = src.tag; go.layer = src.layer; go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyLocalTo(go.transform);
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = GameObject.CreateComponent(c.GetType());
                nc.gameObject = go;
                go.comps.Add(nc);
                Player.OnComponentAttached(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledF = b.enabledF;
                map[c] = nc;
            }
            foreach (var ch in src.transform.children.ToList())
            {
                if (ch.gameObject.destroyed) continue;
                var cgo = CloneTree(ch.gameObject, map);
                cgo.transform.SetParentRaw(go.transform);
            }
            return go;
        }
    }
}
