// Stands in for DOTween (DG.Tweening): Tween, Tweener, Sequence, callbacks and enums.
// Tweens really interpolate over frames, ticked by DOTweenComponent (DOTween.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        public TweenCallback onUpdate, onComplete, onStepComplete;
        public object target;
        public object id;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        /// <summary>
        /// Fixed at OutQuad in this stub; DOTween takes the default from DOTween.defaultEaseType,
        /// which starts as OutQuad.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate, isRelative;
        internal bool active = true, started;
        float _elapsed;

        // The whole length: -1 for endless loops.
        internal float FullDuration => loops < 0 ? -1f : duration * loops;

        /// <summary>
        /// Unlike DOTween's Kill, which can take complete = true to jump to the end first, this
        /// only stops the tween where it is.
        /// </summary>
        public void Kill()
        {
            active = false;
        }

        // One frame of the runner.
        internal void Tick(float dt)
        {
            if (!active) return;
            Goto(_elapsed + dt);
        }

        // Moves to time t, applying values and firing callbacks.
        internal void Goto(float t)
        {
            if (!active) return;
            float full = FullDuration;
            if (full >= 0 && t > full) t = full;
            if (t < 0) t = 0;
            if (!started)
            {
                started = true;
                Startup();
            }
            int prevLoop = duration > 0 ? (int)(_elapsed / duration) : 0;
            _elapsed = t;
            bool done = full >= 0 && t >= full;
            int loop = duration > 0 ? (int)(t / duration) : 0;
            float pos = duration > 0 ? t - loop * duration : duration;
            if (done) { loop = Math.Max(0, loops - 1); pos = duration; }
            ApplyAt(pos, loop);
            onUpdate?.Invoke();
            if (!active) return;
            int stepsDone = done ? loops - prevLoop : loop - prevLoop;
            for (int i = 0; i < stepsDone && active; i++) onStepComplete?.Invoke();
            if (done && active)
            {
                onComplete?.Invoke();
                Kill();
            }
        }

        internal abstract void Startup();
        // pos: time within the current loop (0..duration); loop: its index.
        internal abstract void ApplyAt(float pos, int loop);
    }

    public abstract class Tweener : Tween { }

    // A tween of one value of type T between the getter's value at startup and the end value.
    public sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> _getter;
        readonly Action<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        readonly Func<T, T, T> _add;
        T _endValue, _start, _end;

        internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            _getter = getter; _setter = setter; _endValue = endValue; this.duration = duration;
            _lerp = lerp; _add = add;
        }

        internal override void Startup()
        {
            _start = _getter();
            _end = isRelative ? _add(_start, _endValue) : _endValue;
        }

        internal override void ApplyAt(float pos, int loop)
        {
            float k = duration > 0 ? pos / duration : 1f;
            T from = _start, to = _end;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) { from = _end; to = _start; }
            _setter(_lerp(from, to, EaseManager.Evaluate(ease, k)));
        }
    }

    // Intervals and callbacks placed on one timeline.
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, TweenCallback>> _callbacks = new List<KeyValuePair<float, TweenCallback>>();
        float _pos = -1f;

        internal Sequence() { }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);
        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            _callbacks.Add(new KeyValuePair<float, TweenCallback>(atPosition, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Startup() { }

        internal override void ApplyAt(float pos, int loop)
        {
            if (pos < _pos) _pos = -1f; // a new loop (Restart): the callbacks come again
            foreach (var kv in _callbacks.ToArray())
                if (kv.Key > _pos && kv.Key <= pos && active) kv.Value?.Invoke();
            _pos = pos;
        }
    }
}
