// Stands in for UnityEngine.ParticleSystem: keeps its timing values and play state (no particles).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Settable from object lists: ParticleSystem(duration=1; loop=false; startLifetime=2).
        public float duration = 5f;
        public bool loop = true;
        public float startLifetime = 5f;
        public float startDelay;
        public bool emissionEnabled = true;

        bool _playing;
        float _startTime;

        /// <summary>
        /// The module properties here only read the fields above, whereas Unity's modules also let
        /// them be set, writing through to the system.
        /// </summary>
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // Playing until its delay plus the longer of duration and lifetime has passed (unless looping).
        public bool isPlaying => _playing && (loop || Time.time - _startTime < startDelay + Mathf.Max(duration, startLifetime));

        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { p._playing = true; p._startTime = Time.time; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => p._playing = false);

        void Each(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (var p in GetComponentsInChildren<ParticleSystem>()) act(p);
        }

        public struct MainModule
        {
            readonly ParticleSystem _p;
            internal MainModule(ParticleSystem p) { _p = p; }
            public float duration => _p.duration;
            public bool loop => _p.loop;
            public float startLifetimeMultiplier => _p.startLifetime;
            public float startDelayMultiplier => _p.startDelay;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _p;
            internal EmissionModule(ParticleSystem p) { _p = p; }
            public bool enabled => _p.emissionEnabled;
        }
    }

    public class ParticleSystemRenderer : Renderer { }
}
