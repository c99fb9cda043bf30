// Stands in for the scheduler inside More Effective Coroutines (MEC and the older MovementEffects).
// A yielded value is the Timing.LocalTime to resume at, so anything not in the future (WaitForOneFrame, 0, a delta time) resumes next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    internal sealed class FloatCoroutines
    {
        sealed class Entry { public IEnumerator<float> Routine; public float ResumeAt; public bool Dead; }

        readonly List<Entry> _entries = new List<Entry>();

        public float LocalTime { get; private set; }
        public float DeltaTime { get; private set; }

        // Runs the coroutine up to its first yield at once, as MEC does.
        public void Run(IEnumerator<float> routine)
        {
            var e = new Entry { Routine = routine };
            if (Step(e)) _entries.Add(e);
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
