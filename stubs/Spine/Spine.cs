// Stands in for the Spine runtime (namespace Spine): AnimationState, TrackEntry, Animation, Skeleton.
// No bones are posed: an animation lasts one second; Complete is raised at its end (each second if looping).
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float AnimationEnd { get; set; }
        public bool IsComplete => TrackTime >= AnimationEnd;
        public event AnimationState.TrackEntryDelegate Start, End, Complete, Interrupt, Dispose;
        internal void OnStart() => Start?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        internal void OnInterrupt() => Interrupt?.Invoke(this);
        internal void OnDispose() => Dispose?.Invoke(this);
        public override string ToString() => Animation?.Name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Start, End, Complete, Interrupt, Dispose;
        public float TimeScale { get; set; } = 1f;
        public const float DefaultDuration = 1f;

        readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        // Replaces what plays on the track at once.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (_tracks.Count <= trackIndex) _tracks.Add(null);
            var old = _tracks[trackIndex];
            if (old != null)
            {
                old.OnInterrupt(); Interrupt?.Invoke(old);
                old.OnEnd(); End?.Invoke(old);
                old.OnDispose(); Dispose?.Invoke(old);
            }
            var entry = new TrackEntry
            {
                Animation = new Animation(animationName, DefaultDuration),
                TrackIndex = trackIndex,
                Loop = loop,
                AnimationEnd = DefaultDuration,
            };
            _tracks[trackIndex] = entry;
            entry.OnStart(); Start?.Invoke(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        // Advances every track; raises Complete each time an entry passes the end of a cycle.
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < _tracks.Count; i++)
            {
                var e = _tracks[i];
                if (e == null) continue;
                float before = e.TrackTime, after = before + delta * e.TimeScale;
                e.TrackTime = after;
                float d = e.AnimationEnd > 0 ? e.AnimationEnd : DefaultDuration;
                int cyclesBefore = (int)(before / d), cyclesAfter = (int)(after / d);
                int raise = e.Loop ? cyclesAfter - cyclesBefore : (before < d && after >= d ? 1 : 0);
                for (int k = 0; k < raise && _tracks[i] == e; k++) { e.OnComplete(); Complete?.Invoke(e); }
            }
        }
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
    }
}
