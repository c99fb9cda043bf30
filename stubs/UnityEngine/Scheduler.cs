// Stand-in for Unity's API: the player loop of the stand-in engine: one frame of 1/60 s runs, in Unity's order,
// scene loads and async operations, FixedUpdate, Start, Update, Invoke calls, coroutines, LateUpdate,
// WaitForEndOfFrame coroutines, then the destroy queue. Internal; StandIn.Driver calls Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace StandIn
{
    internal static class Scheduler
    {
        const double Eps = 1e-5;

        enum Wait { NextFrame, Async, Child, EndOfFrame }

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Rate; // < 0: once
            public bool Cancelled;
        }

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<Coroutine, Wait> s_Kind = new Dictionary<Coroutine, Wait>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();

        internal static void Reset()
        {
            foreach (var co in s_Coroutines) co.m_Done = true;
            s_Coroutines.Clear();
            s_Kind.Clear();
            s_Invokes.Clear();
            s_Operations.Clear();
        }

        // ---- the frame ----
        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            SceneManager.RunPendingLoad();
            foreach (var op in s_Operations.ToArray())
            {
                bool finished;
                try { finished = op.Tick(); }
                catch (Exception e) { Debug.LogException(e); finished = true; }
                if (finished) s_Operations.Remove(op);
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it as many times as
            // whole fixed timesteps have passed since the last frame, which can be zero or more
            // than one.
            CallAll("FixedUpdate", true);
            RunStarts();
            CallAll("Update", true);
            RunInvokes();
            RunCoroutines(false);
            CallAll("LateUpdate", true);
            RunCoroutines(true);
            Engine.ProcessDestroyQueue();
        }

        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                var pending = new List<Component>();
                foreach (var c in Engine.Enabled)
                    if (!c.m_Started) pending.Add(c);
                if (pending.Count == 0) return;
                foreach (var c in pending)
                {
                    if (c.m_Started || !c.m_OnEnabled || c.m_Destroyed) continue;
                    c.m_Started = true;
                    Messages.Call(c, "Start");
                }
            }
        }

        static void CallAll(string message, bool startedOnly)
        {
            foreach (var c in Engine.Enabled.ToArray())
            {
                if (!c.m_OnEnabled || c.m_Destroyed || (startedOnly && !c.m_Started)) continue;
                var m = Messages.FindNoArg(c.GetType(), message);
                if (m != null) Messages.Invoke(c, m, null);
            }
        }

        // ---- async operations ----
        /// <summary>Ticks the operation once a frame, from the next frame on, until its Tick returns true.</summary>
        internal static void Track(AsyncOperation op) => s_Operations.Add(op);

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (Object.IsNull(owner) || owner.m_GameObject == null || !Engine.IsRunning(owner.m_GameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.m_Done) return;
            if (Object.IsNull(co.m_Owner)) { Finish(co); return; }
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.m_Done) return; // stopped from inside
            if (!more) { Finish(co); return; }
            SetWait(co, co.m_Routine.Current);
        }

        static void SetWait(Coroutine co, object y)
        {
            co.m_Wait = y;
            co.m_Child = null;
            co.m_ResumeFrame = Time.s_FrameCount + 1;
            Wait kind;
            switch (y)
            {
                case WaitForEndOfFrame _: kind = Wait.EndOfFrame; break;
                case AsyncOperation _: kind = Wait.Async; break;
                case Coroutine child: kind = WaitOn(co, child); break;
                case IEnumerator nested:
                    var started = StartCoroutine(co.m_Owner, nested);
                    kind = started == null ? Wait.NextFrame : WaitOn(co, started);
                    break;
                default: kind = Wait.NextFrame; break;
            }
            s_Kind[co] = kind;
        }

        static Wait WaitOn(Coroutine co, Coroutine child)
        {
            if (child.m_Done) return Wait.NextFrame;
            co.m_Child = child;
            child.m_Waiters.Add(co);
            return Wait.Child;
        }

        static void Finish(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            s_Coroutines.Remove(co);
            s_Kind.Remove(co);
            var waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            // A coroutine waiting on this one goes on at once, as in Unity.
            foreach (var w in waiters)
                if (!w.m_Done && w.m_Child == co) Step(w);
        }

        static bool Ready(Coroutine co, Wait kind)
        {
            switch (kind)
            {
                case Wait.NextFrame: return Time.s_FrameCount >= co.m_ResumeFrame;
                case Wait.Async: return Time.s_FrameCount >= co.m_ResumeFrame && ((AsyncOperation)co.m_Wait).isDone;
                case Wait.Child: return co.m_Child == null || co.m_Child.m_Done;
                default: return false;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !s_Kind.TryGetValue(co, out var kind)) continue;
                if ((kind == Wait.EndOfFrame) != endOfFrame) continue;
                if (Object.IsNull(co.m_Owner)) { Finish(co); continue; }
                if (endOfFrame || Ready(co, kind)) Step(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner) Finish(routine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines.ToArray())
                if (ReferenceEquals(co.m_Owner, owner)) Finish(co);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_Time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Invokes)
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        static void RunInvokes()
        {
            var due = new List<InvokeEntry>();
            foreach (var e in s_Invokes)
                if (!e.Cancelled && e.Due <= Time.s_Time + Eps) due.Add(e);
            due.Sort((a, b) => a.Due.CompareTo(b.Due));
            foreach (var e in due)
            {
                if (e.Cancelled) continue;
                if (Object.IsNull(e.Owner)) { e.Cancelled = true; continue; }
                if (e.Rate > 0f) e.Due += e.Rate; else e.Cancelled = true;
                var m = Messages.FindNoArg(e.Owner.GetType(), e.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                Messages.Invoke(e.Owner, m, null);
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }
    }
}
