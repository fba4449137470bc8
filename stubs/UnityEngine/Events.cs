// Stand-in of the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners (AddListener) are not serialized: Instantiate does not copy them (as in Unity).
        internal List<Delegate> runtime = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) runtime.Add(d); }
        // Snapshot, so listeners added or removed during Invoke take effect next time; a throwing listener is logged and the rest still run.
        protected void Each<TD>(Action<TD> call) where TD : Delegate
        {
            foreach (var d in runtime.ToArray())
            {
                try
                {
                    if (d is TD td) call(td);
                    else if (d is UnityAction a) a();
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal UnityEventBase CloneFor()
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.runtime = new List<Delegate>();
            return c;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() => Each<UnityAction>(a => a());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Each<UnityAction<T0>>(a => a(arg0));
    }
}
