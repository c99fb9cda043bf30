// Stands in for UnityEngine.Animator and AnimatorStateInfo.
// It reports the state it was told to play, which ends one second (or the controller's clip length) of scaled time later.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop => false;
        public int shortNameHash => name == null ? 0 : Animator.StringToHash(name);
        public int fullPathHash => name == null ? 0 : Animator.StringToHash("Base Layer." + name);
        public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;
        string _state;
        float _playTime, _startNormalized;
        Dictionary<string, object> _params = new Dictionary<string, object>();

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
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
                length = len,
                speed = speed,
                normalizedTime = _startNormalized + (Time.time - _playTime) * speed / len,
            };
        }

        public void SetTrigger(string name) => _params[name] = true;
        public void ResetTrigger(string name) => _params.Remove(name);
        public void SetBool(string name, bool value) => _params[name] = value;
        public void SetInteger(string name, int value) => _params[name] = value;
        public void SetFloat(string name, float value) => _params[name] = value;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => _params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        protected internal override void OnStandInCloned() => _params = new Dictionary<string, object>(_params);
    }
}
