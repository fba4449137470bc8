// Stand-in of the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent with persistent (scene-bound, copied by Instantiate) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Persistent listeners are what the scene file holds: Instantiate copies them, re-pointing targets inside the copied tree.
        // Runtime listeners (AddListener) are not serialized: Instantiate does not copy them (as in Unity).
        internal List<Delegate> persistent = new List<Delegate>();
        internal List<Delegate> runtime = new List<Delegate>();

        public int GetPersistentEventCount() => persistent.Count;
        public Object GetPersistentTarget(int index) => persistent[index].Target as Object;
        public string GetPersistentMethodName(int index) => persistent[index].Method.Name;
        public void RemoveAllListeners() => runtime.Clear();

        protected void AddPersistent(Delegate d) { if (d != null) persistent.Add(d); }
        protected void Add(Delegate d) { if (d != null) runtime.Add(d); }
        protected void Remove(Delegate d) { int i = runtime.FindLastIndex(x => x.Equals(d)); if (i >= 0) runtime.RemoveAt(i); }
        // Snapshot, so listeners added or removed during Invoke take effect next time; a throwing listener is logged and the rest still run.
        protected void Each<TD>(Action<TD> call) where TD : Delegate
        {
            var list = new List<Delegate>(persistent); int n = list.Count; list.AddRange(runtime);
            for (int i = 0; i < list.Count; i++)
            {
                var d = list[i];
                if (i < n && d.Target is Object o && !o) continue;
                try
                {
                    if (d is TD td) call(td);
                    else if (d is UnityAction a) a();
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.runtime = new List<Delegate>();
            c.persistent = new List<Delegate>();
            foreach (var d in persistent)
                c.persistent.Add(d.Target is Object t && map.TryGetValue(t, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d);
            return c;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke() => Each<UnityAction>(a => a());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke(T0 arg0) => Each<UnityAction<T0>>(a => a(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void AddPersistentListener(UnityAction<T0, T1> call) => AddPersistent(call);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke(T0 arg0, T1 arg1) => Each<UnityAction<T0, T1>>(a => a(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void AddPersistentListener(UnityAction<T0, T1, T2> call) => AddPersistent(call);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Each<UnityAction<T0, T1, T2>>(a => a(arg0, arg1, arg2));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);
        public void AddPersistentListener(UnityAction<T0, T1, T2, T3> call) => AddPersistent(call);
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => Each<UnityAction<T0, T1, T2, T3>>(a => a(arg0, arg1, arg2, arg3));
    }
}
