// Stand-in for the engine's coroutines and yield instructions (UnityEngine): run on the host's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Coroutine parent, child;
        internal bool done, endOfFrame;
        internal int afterFrame;      // resumes only in a later frame than this
        internal float resumeAt;      // scaled time for WaitForSeconds
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();
        static bool inEndOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            owner.coroutines.Add(c);
            All.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            c.owner.coroutines.Remove(c);
            if (c.child != null) Stop(c.child);
        }

        internal static void StopAll(MonoBehaviour mb) { foreach (var c in mb.coroutines.ToArray()) Stop(c); }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { EngineHost.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.endOfFrame = false; c.resumeAt = 0; c.afterFrame = Time.frameCount;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            else if (y is WaitForEndOfFrame) { c.endOfFrame = true; if (inEndOfFrame) c.afterFrame = Time.frameCount; else c.afterFrame = Time.frameCount - 1; }
            else if (y is IEnumerator e) { c.child = Start(c.owner, e); if (c.child.done) { c.child = null; Advance(c); } else c.child.parent = c; }
            else if (y is Coroutine sub) { if (sub.done) Advance(c); else { c.child = sub; sub.parent = c; } }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            var p = c.parent;
            if (p != null && !p.done && p.child == c) { p.child = null; Advance(p); }
        }

        // Resumes every coroutine whose wait is over; endOfFrame selects the WaitForEndOfFrame pass.
        internal static void Run(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            var snapshot = All.ToArray();
            foreach (var c in snapshot)
            {
                if (c.done || c.child != null || c.endOfFrame != endOfFrame || c.afterFrame >= Time.frameCount) continue;
                if (!endOfFrame && Time.time < c.resumeAt) continue;
                Advance(c);
            }
            inEndOfFrame = false;
            All.RemoveAll(c => c.done);
        }
    }
}
