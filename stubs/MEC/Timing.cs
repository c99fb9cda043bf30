// Stands in for More Effective Coroutines: MEC.Timing and the older MovementEffects.Timing.
// Coroutines are ticked each frame (scaled time) by a hidden Timing object.
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle { }

    public class Timing : MonoBehaviour
    {
        internal static Timing _instance;
        internal readonly FloatCoroutines Coroutines = new FloatCoroutines();

        public static Timing Instance => Runner.Ensure(ref _instance, "[MEC Timing]");
        public static float WaitForOneFrame => float.NegativeInfinity;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            if (coroutine != null) Instance.Coroutines.Run(coroutine);
            return new CoroutineHandle();
        }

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
        public static float DeltaTime => Instance.Coroutines.DeltaTime;

        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine)
        {
            if (coroutine != null) Coroutines.Run(coroutine);
            return coroutine;
        }

        void Update() => Coroutines.Tick(Time.deltaTime);
        void OnDestroy() { if (_instance == this) _instance = null; }
    }
}
