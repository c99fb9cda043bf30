// Stands in for the scheduler inside More Effective Coroutines (MEC and the older MovementEffects).
// A yielded value is the Timing.LocalTime to resume at, so anything not in the future (WaitForOneFrame, 0, a delta time) resumes next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    internal sealed class FloatCoroutines
    {
        sealed class Entry { public IEnumerator<float> Routine; public float ResumeAt; public int Id; public string Tag; public bool Dead; }

        readonly List<Entry> _entries = new List<Entry>();
        static int _nextId = 1;

        public float LocalTime { get; private set; }
        public float DeltaTime { get; private set; }

        // Runs the coroutine up to its first yield at once, as MEC does.
        public int Run(IEnumerator<float> routine, string tag)
        {
            var e = new Entry { Routine = routine, Id = _nextId++, Tag = tag };
            if (Step(e)) _entries.Add(e);
            return e.Id;
        }

        public void Tick(float deltaTime)
        {
            DeltaTime = deltaTime;
            LocalTime += deltaTime;
            foreach (var e in _entries.ToArray())
                if (!e.Dead && LocalTime >= e.ResumeAt && !Step(e)) e.Dead = true;
            _entries.RemoveAll(e => e.Dead);
        }

        bool Step(Entry e)
        {
            try
            {
                if (!e.Routine.MoveNext()) return false;
                float v = e.Routine.Current;
                e.ResumeAt = float.IsNaN(v) ? float.PositiveInfinity : v;
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError("MEC coroutine ended by an exception: " + ex);
                return false;
            }
        }

        public bool IsRunning(int id) => _entries.Exists(e => e.Id == id && !e.Dead);

        public int Kill(Predicate<string> tagMatch, int id = 0)
        {
            int n = 0;
            foreach (var e in _entries)
                if (!e.Dead && (id != 0 ? e.Id == id : tagMatch(e.Tag))) { e.Dead = true; n++; }
            return n;
        }
    }

    // One hidden runner object per scheduler (kept with DontDestroyOnLoad, made again after a reset destroyed it).
    internal static class Runner
    {
        public static T Ensure<T>(ref T instance, string name) where T : MonoBehaviour
        {
            if ((UnityEngine.Object)instance != null) return instance;
            var go = new GameObject(name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<T>();
            return instance;
        }
    }
}
