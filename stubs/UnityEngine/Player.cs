// Stand-in of the Unity engine (UnityEngine): the player loop driven by the host (Player), lifecycle messages, coroutines and the frame SynchronizationContext.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly HashSet<Object> all = new HashSet<Object>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Component> behaviours = new List<Component>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        class Wait { public int frame; public Func<bool> ready; public Action k; public bool eof; }
        static readonly List<Wait> waits = new List<Wait>();
        internal static FrameContext context = new FrameContext();

        static Player() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        public static event Action<float> Tick;
        public static event Action Resetting;

        public static void Reset(string persistentDataPath, int seed)
        {
            foreach (var t in roots.ToList()) { try { DestroyNow(t.gameObject); } catch (Exception e) { Debug.LogException(e); } }
            foreach (var o in all.ToList()) o.destroyed = true;
            all.Clear(); roots.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear();
            lock (waits) waits.Clear();
            context = new FrameContext();
            SynchronizationContext.SetSynchronizationContext(context);
            Time.ResetClock();
            Random.InitState(seed);
            Input.ResetAll();
            Application.persistentDataPath = persistentDataPath;
            if (!string.IsNullOrEmpty(persistentDataPath)) System.IO.Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.ResetCache();
            Resetting?.Invoke();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Run(float seconds) => Frames(Math.Max(1, (int)Math.Round(seconds * 60f)));

        public static void Frame(float dt = 1f / 60f)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.Advance(dt);
            for (int i = 0; i < behaviours.Count; i++)
            {
                var c = behaviours[i];
                if (c.destroyed || !c.live || c.started) continue;
                c.started = true;
                if (CallMessage(c, "Start") is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            }
            UpdatePhase("Update");
            StepCoroutines(false);
            PumpAsync(false);
            if (Tick != null)
                foreach (Action<float> h in Tick.GetInvocationList())
                    try { h(Time.deltaTime); } catch (Exception ex) { Debug.LogException(ex); }
            UpdatePhase("LateUpdate");
            StepCoroutines(true);
            PumpAsync(true);
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        static void UpdatePhase(string message)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var c = behaviours[i];
                if (!c.destroyed && c.live && c.started) CallMessage(c, message);
            }
        }

        // ---- registry and lookups ----
        internal static void OnComponentAttached(Component c) { if (c is MonoBehaviour) behaviours.Add(c); }

        internal static IEnumerable<Object> Find(Type type, bool includeInactive) =>
            all.Where(o => !o.destroyed && type.IsInstanceOfType(o) && (includeInactive || IsActive(o))).OrderBy(o => o.id).ToList();
        static bool IsActive(Object o) => o is GameObject g ? g.activeInHierarchy : o is Component c ? c.gameObjectF != null && c.gameObjectF.activeInHierarchy : true;

        // ---- messages via reflection (private or public, most derived first) ----
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            if (arg == null && messageCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType || ps[0].IsOptional : ps[0].ParameterType.IsInstanceOfType(arg))))
                    { found = m; if (ps.Length == (arg == null ? 0 : 1)) break; }
                }
            if (arg == null) messageCache[(type, name)] = found;
            return found;
        }
        internal static object CallMessage(Component c, string name)
        {
            var m = FindMethod(c.GetType(), name, null);
            return m == null ? null : Call(c, m, m.GetParameters().Length == 1 ? new object[] { null } : null);
        }
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- activation: Awake on first activation in hierarchy, OnEnable/OnDisable as the live state changes ----
        internal static void RefreshActive(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.comps.ToList()) RefreshComponent(c);
            foreach (var ch in go.tr.children.ToList()) RefreshActive(ch.gameObject);
        }
        internal static void RefreshComponent(Component c)
        {
            var go = c.gameObjectF;
            if (c.destroyed || go == null) return;
            bool active = go.activeInHierarchy;
            if (!(c is MonoBehaviour)) { c.live = active && c.EnabledSelf; return; }
            if (active && !c.awoken)
            {
                c.awoken = true;
                CallMessage(c, "Awake");
                if (c.destroyed) return;
                active = go.activeInHierarchy;
            }
            bool should = active && c.EnabledSelf;
            if (should && !c.live) { c.live = true; CallMessage(c, "OnEnable"); }
            else if (!should && c.live)
            {
                c.live = false;
                CallMessage(c, "OnDisable");
                if (!go.activeInHierarchy) StopCoroutines((MonoBehaviour)c, _ => true);
            }
        }

        // ---- destruction ----
        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = go.SelfAndDescendants(true).ToList();
                foreach (var g in tree) foreach (var c in g.comps.ToList()) Disable(c);
                foreach (var g in tree) foreach (var c in g.comps.ToList()) Kill(c);
                foreach (var g in tree) { g.destroyed = true; all.Remove(g); }
                go.tr.Siblings.Remove(go.tr);
            }
            else if (o is Transform) Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component comp)
            {
                Disable(comp); Kill(comp);
                comp.gameObjectF?.comps.Remove(comp);
            }
            else { o.destroyed = true; all.Remove(o); }
        }
        static void Disable(Component c)
        {
            if (c.destroyed || !c.live) return;
            c.live = false;
            if (c is MonoBehaviour) CallMessage(c, "OnDisable");
        }
        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, _ => true);
                if (c.awoken) CallMessage(c, "OnDestroy");
            }
            c.destroyed = true;
            all.Remove(c);
        }
        static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(d => d.at <= Time.time + 1e-6f).ToList();
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(d => d.at <= Time.time + 1e-6f);
                foreach (var d in due) DestroyNow(d.obj);
            }
            behaviours.RemoveAll(c => c.destroyed);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.gameObjectF == null || !owner.gameObjectF.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> pred)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner && pred(c)).ToList()) Finish(co);
        }
        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                co.frame = Time.frameCount; co.kind = 0; co.waitOn = null;
                switch (y)
                {
                    case WaitForSeconds w: co.kind = 1; co.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.kind = 3; return;
                    case Coroutine c: co.kind = 4; co.waitOn = c; return;
                    case AsyncOperation op: co.kind = 5; co.waitOn = op; return;
                    case IEnumerator ie: co.stack.Push(ie); continue;
                    default: return;
                }
            }
        }
        static bool Ready(Coroutine co) => co.kind switch
        {
            0 => Time.frameCount > co.frame,
            1 => Time.frameCount > co.frame && Time.time + 1e-6f >= co.resumeAt,
            4 => ((Coroutine)co.waitOn).done,
            5 => ((AsyncOperation)co.waitOn).isDone,
            _ => false,
        };
        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { Finish(co); continue; }
                if (endOfFrame ? co.kind == 3 : co.kind != 3 && Ready(co)) Step(co);
            }
        }

        // ---- async: continuations run on the frame loop ----
        internal static void AddWait(Func<bool> ready, Action k, bool eof)
        {
            lock (waits) waits.Add(new Wait { frame = Time.frameCount, ready = ready, k = k, eof = eof });
        }
        static void PumpAsync(bool endOfFrame)
        {
            if (!endOfFrame) context.Drain();
            List<Wait> due;
            lock (waits)
            {
                due = waits.Where(w => w.eof == endOfFrame && (endOfFrame || (Time.frameCount > w.frame && w.ready()))).ToList();
                foreach (var w in due) waits.Remove(w);
            }
            foreach (var w in due) { try { w.k(); } catch (Exception e) { Debug.LogException(e); } }
        }
    }

    internal sealed class FrameContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback d, object s)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;
        internal void Drain()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var w); n--)
            {
                try { w.d(w.s); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner; internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done; internal int frame, kind; internal float resumeAt; internal object waitOn;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float end = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) => waitTime = time;
        public override bool keepWaiting
        {
            get
            {
                if (end < 0f) end = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup + 1e-6f < end) return true;
                end = -1f; return false;
            }
        }
        public override void Reset() => end = -1f;
    }

    // Subclasses call SetDone() from any thread; isDone is observed on the frame loop.
    public class AsyncOperation : YieldInstruction
    {
        readonly FrameContext ctx = Player.context;
        volatile bool done;
        /// <summary>
        /// Unity's AsyncOperation also has progress, priority, allowSceneActivation and a completed
        /// event. This stub has only isDone, which turns true once the frame loop drains the
        /// callback posted by SetDone.
        /// </summary>
        public bool isDone => done;
        protected internal void SetDone() => ctx.Post(_ => done = true, null);
    }
}
