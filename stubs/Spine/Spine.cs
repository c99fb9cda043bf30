// Stands in for the Spine runtime (namespace Spine): AnimationState, TrackEntry, Animation, Skeleton.
// No bones are posed: an animation lasts one second; Complete is raised at its end (each second if looping).
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name) { Name = name; }
        public string Name { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float AnimationEnd { get; set; }
        public bool IsComplete => TrackTime >= AnimationEnd;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        public const float DefaultDuration = 1f;

        readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        // Replaces what plays on the track at once.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (_tracks.Count <= trackIndex) _tracks.Add(null);
            var entry = new TrackEntry
            {
                Animation = new Animation(animationName),
                Loop = loop,
                AnimationEnd = DefaultDuration,
            };
            _tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        // Advances every track; raises Complete each time an entry passes the end of a cycle.
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                var e = _tracks[i];
                if (e == null) continue;
                float before = e.TrackTime, after = before + delta;
                e.TrackTime = after;
                float d = e.AnimationEnd > 0 ? e.AnimationEnd : DefaultDuration;
                int cyclesBefore = (int)(before / d), cyclesAfter = (int)(after / d);
                int raise = e.Loop ? cyclesAfter - cyclesBefore : (before < d && after >= d ? 1 : 0);
                for (int k = 0; k < raise && _tracks[i] == e; k++) Complete?.Invoke(e);
            }
        }
    }

    public class Skeleton
    {
        public void SetToSetupPose() { }
    }
}
