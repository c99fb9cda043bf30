// Stands in for UnityEngine.AudioSource: no sound; what it plays is reported in StandIn.Driver.PlayedSounds.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        bool _playing, _paused;
        float _startTime;

        // Playing until the clip's length has passed (scaled time), or for ever when looping.
        public bool isPlaying => _playing && !_paused && clip != null &&
                                 (loop || Time.time - _startTime < clip.length);

        public void Play()
        {
            if (clip == null) return;
            _playing = true; _paused = false; _startTime = Time.time;
            StandIn.Driver.PlayedSounds.Add(clip.name);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) StandIn.Driver.PlayedSounds.Add(oneShot.name);
        }

        public void Stop() { _playing = false; _paused = false; }
    }
}
