// Stands in for DOTween (DG.Tweening): DOTween.To/Sequence/Kill, DOVirtual and the tween runner.
// The runner ticks the tweens each frame (scaled time, or unscaled for DOVirtual.DelayedCall).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden runner, kept with DontDestroyOnLoad; made on the first tween, made again after a reset destroyed it.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.TickAll(Time.deltaTime, Time.unscaledDeltaTime);
        void OnDestroy() => DOTween.Forget(this);
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public static class DOTween
    {
        static readonly List<Tween> Tweens = new List<Tween>();
        static DOTweenComponent _runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(new TweenerCore<float>(() => getter(), v => setter(v), endValue, duration,
                (a, b, k) => a + (b - a) * k, (a, b) => a + b));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Add(new TweenerCore<Vector3>(() => getter(), v => setter(v), endValue, duration,
                (a, b, k) => a + (b - a) * k, (a, b) => a + b));

        public static Sequence Sequence() => Add(new Sequence());

        // Kills the tweens whose target or id is the given object; returns how many.
        public static int Kill(object targetOrId)
        {
            int n = 0;
            foreach (var t in Tweens.ToArray())
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.Kill(); n++; }
            return n;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (_runner == null)
            {
                Tweens.Clear(); // tweens of a stand-in that was reset are gone with their runner
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }
            Tweens.Add(t);
            return t;
        }

        internal static void Forget(DOTweenComponent runner)
        {
            if (runner != _runner) return;
            Tweens.Clear();
            _runner = null;
        }

        internal static void TickAll(float dt, float unscaledDt)
        {
            foreach (var t in Tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; } // target destroyed
                try { t.Tick(t.isIndependentUpdate ? unscaledDt : dt); }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a tween whose target is gone or whose callback throws is killed with a warning.
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                    t.active = false;
                }
            }
            Tweens.RemoveAll(t => !t.active);
        }
    }

    public static class DOVirtual
    {
        // As DOTween: ignores Time.timeScale unless told otherwise.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence();
            s.AppendInterval(delay);
            s.onStepComplete = callback;
            s.isIndependentUpdate = ignoreTimeScale;
            return s;
        }
    }
}
