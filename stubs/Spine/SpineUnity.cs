// Stands in for spine-unity (namespace Spine.Unity): SkeletonAnimation and SkeletonGraphic.
// Their Update ticks the AnimationState with scaled time; AnimationName/loop (startingAnimation/startingLoop) start a track at Awake.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName;
        public bool loop;
        public float timeScale = 1f;
        AnimationState _state;
        Skeleton _skeleton;

        public AnimationState AnimationState => _state ?? (_state = new AnimationState());
        public Skeleton Skeleton => _skeleton ?? (_skeleton = new Skeleton());

        public void Initialize(bool overwrite)
        {
            if (overwrite) { _state = null; _skeleton = null; }
            if (!string.IsNullOrEmpty(AnimationName) && AnimationState.GetCurrent(0) == null)
                AnimationState.SetAnimation(0, AnimationName, loop);
        }

        protected virtual void Awake() => Initialize(false);
        protected virtual void Update() => AnimationState.Update(Time.deltaTime * timeScale);
        protected internal override void OnStandInCloned() { _state = null; _skeleton = null; }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        AnimationState _state;
        Skeleton _skeleton;

        public AnimationState AnimationState => _state ?? (_state = new AnimationState());
        public Skeleton Skeleton => _skeleton ?? (_skeleton = new Skeleton());

        public void Initialize(bool overwrite)
        {
            if (overwrite) { _state = null; _skeleton = null; }
            if (!string.IsNullOrEmpty(startingAnimation) && AnimationState.GetCurrent(0) == null)
                AnimationState.SetAnimation(0, startingAnimation, startingLoop);
        }

        protected virtual void Awake() => Initialize(false);
        protected virtual void Update() => AnimationState.Update(Time.deltaTime * timeScale);
        protected internal override void OnStandInCloned() { _state = null; _skeleton = null; }
    }
}
