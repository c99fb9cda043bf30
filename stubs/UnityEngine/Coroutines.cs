// Stand-in for Unity's API: Coroutine, YieldInstruction, WaitForEndOfFrame,
// AsyncOperation and ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine (engine state only; see Scheduler.cs).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal object m_Wait;                 // what the routine last yielded
        internal int m_ResumeFrame;             // earliest frame to resume
        internal Coroutine m_Child;             // nested coroutine waited on
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// An operation finishing over frames. The engine calls Tick() once a frame (at the frame's start) on operations
    /// passed to Scheduler.Track until it returns true; Complete() marks it done and raises completed.
    /// Subclasses may instead override isDone/progress (coroutines poll isDone each frame).
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        Action<AsyncOperation> m_Completed;

        public AsyncOperation() { }

        public virtual bool isDone => m_IsDone;
        public virtual float progress => m_IsDone ? 1f : m_Progress;

        /// <summary>Called once a frame while tracked; return true when finished.</summary>
        internal virtual bool Tick() { Complete(); return true; }

        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            var handlers = m_Completed;
            m_Completed = null;
            if (handlers == null) return;
            try { handlers(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Resources.LoadAsync: the asset is loaded on the next frame (reading asset earlier loads it at once).</summary>
    public class ResourceRequest : AsyncOperation
    {
        internal string m_Path;
        internal Type m_Type;
        Object m_Asset;
        bool m_Loaded;

        public Object asset
        {
            get { Load(); return m_Asset; }
        }

        void Load()
        {
            if (m_Loaded) return;
            m_Loaded = true;
            m_Asset = Resources.Load(m_Path, m_Type);
        }

        internal override bool Tick()
        {
            Load();
            Complete();
            return true;
        }
    }
}
