// Stands in for More Effective Coroutines: MEC.Timing and the older MovementEffects.Timing.
// Coroutines are ticked each frame (scaled time) by a hidden Timing object.
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public enum Segment { Update, FixedUpdate, LateUpdate, SlowUpdate }

    public struct CoroutineHandle
    {
        internal readonly int Id;
        internal CoroutineHandle(int id) { Id = id; }
        public bool IsValid => Id != 0;
        public bool IsRunning => Id != 0 && Timing._instance != null && Timing._instance.Coroutines.IsRunning(Id);
    }

    public class Timing : MonoBehaviour
    {
        internal static Timing _instance;
        internal readonly FloatCoroutines Coroutines = new FloatCoroutines();

        public static Timing Instance => Runner.Ensure(ref _instance, "[MEC Timing]");
        public static float WaitForOneFrame => float.NegativeInfinity;
        public static float LocalTime => Instance.Coroutines.LocalTime;
        public static float DeltaTime => Instance.Coroutines.DeltaTime;

        public static float WaitForSeconds(float waitTime) => LocalTime + (float.IsNaN(waitTime) ? 0f : waitTime);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, Segment.Update, null);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment) => RunCoroutine(coroutine, segment, null);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) => RunCoroutine(coroutine, Segment.Update, tag);
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag) =>
            coroutine == null ? new CoroutineHandle() : new CoroutineHandle(Instance.Coroutines.Run(coroutine, tag));

        public static int KillCoroutines() => _instance == null ? 0 : _instance.Coroutines.Kill(_ => true);
        public static int KillCoroutines(string tag) => _instance == null ? 0 : _instance.Coroutines.Kill(t => t == tag);
        public static int KillCoroutines(CoroutineHandle handle) => _instance == null || handle.Id == 0 ? 0 : _instance.Coroutines.Kill(null, handle.Id);

        void Update() => Coroutines.Tick(Time.deltaTime);
        void OnDestroy() { if (_instance == this) _instance = null; }
    }
}

namespace MovementEffects
{
    // Stands in for the older MEC (namespace MovementEffects): Timing.Instance.RunCoroutineOnInstance, DeltaTime.
    public class Timing : MonoBehaviour
    {
        static Timing _instance;
        internal readonly MEC.FloatCoroutines Coroutines = new MEC.FloatCoroutines();

        public static Timing Instance => MEC.Runner.Ensure(ref _instance, "[MovementEffects Timing]");
        public static float WaitForOneFrame => float.NegativeInfinity;
        public static float LocalTime => Instance.Coroutines.LocalTime;
        public static float DeltaTime => Instance.Coroutines.DeltaTime;
        public static float WaitForSeconds(float waitTime) => LocalTime + waitTime;

        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine) => Instance.RunCoroutineOnInstance(coroutine);

        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine)
        {
            if (coroutine != null) Coroutines.Run(coroutine, null);
            return coroutine;
        }

        public static void KillAllCoroutines() { if (_instance != null) _instance.Coroutines.Kill(_ => true); }

        void Update() => Coroutines.Tick(Time.deltaTime);
        void OnDestroy() { if (_instance == this) _instance = null; }
    }
}
