// Replacement of the async/await helper the Unity project used (not part of the engine): GetAwaiter for WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame and AsyncOperation; continuations run on the stand-in's frame loop.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public readonly struct FrameAwaiter : INotifyCompletion
    {
        readonly Func<bool> ready; readonly bool eof, completed;
        internal FrameAwaiter(Func<bool> ready, bool eof, bool completed) { this.ready = ready; this.eof = eof; this.completed = completed; }
        public bool IsCompleted => completed;
        public void OnCompleted(Action continuation) => Player.AddWait(ready, continuation, eof);
        public void GetResult() { }
    }

    public static class AwaitExtensions
    {
        public static FrameAwaiter GetAwaiter(this WaitForSeconds w) { float end = Time.time + w.seconds; return new FrameAwaiter(() => Time.time + 1e-6f >= end, false, false); }
        public static FrameAwaiter GetAwaiter(this WaitForSecondsRealtime w) { float end = Time.realtimeSinceStartup + w.waitTime; return new FrameAwaiter(() => Time.realtimeSinceStartup + 1e-6f >= end, false, false); }
        public static FrameAwaiter GetAwaiter(this WaitForEndOfFrame w) => new FrameAwaiter(() => true, true, false);
        public static FrameAwaiter GetAwaiter(this AsyncOperation op) => new FrameAwaiter(() => op.isDone, false, op.isDone);
    }
}
