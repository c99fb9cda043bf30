// Stands in for UnityEngine.Animator and AnimatorStateInfo.
// It reports the state it was told to play, which ends one second (or the controller's clip length) of scaled time later.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string _state;
        float _playTime, _startNormalized;
        Dictionary<string, object> _params = new Dictionary<string, object>();

        /// <summary>
        /// The layer is ignored, and so is layerIndex in GetCurrentAnimatorStateInfo: one state
        /// serves all layers, and no transitions ever change it, whereas Unity keeps a state per
        /// layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
            _playTime = Time.time;
            _startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        float ClipLength(string state)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips != null)
                foreach (var c in runtimeAnimatorController.animationClips)
                    if (c != null && c.name == state && c.length > 0) return c.length;
            return 1f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_state == null) return new AnimatorStateInfo();
            float len = ClipLength(_state);
            return new AnimatorStateInfo
            {
                name = _state,
                normalizedTime = _startNormalized + (Time.time - _playTime) / len,
            };
        }

        protected internal override void OnStandInCloned() => _params = new Dictionary<string, object>(_params);
    }
}
