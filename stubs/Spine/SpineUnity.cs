// Stands in for spine-unity (namespace Spine.Unity): SkeletonAnimation and SkeletonGraphic.
// Their Update ticks the AnimationState with scaled time.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        AnimationState _state;
        Skeleton _skeleton;

        public AnimationState AnimationState => _state ?? (_state = new AnimationState());
        public Skeleton Skeleton => _skeleton ?? (_skeleton = new Skeleton());

        protected virtual void Update() => AnimationState.Update(Time.deltaTime);
        protected internal override void OnStandInCloned() { _state = null; _skeleton = null; }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        AnimationState _state;
        Skeleton _skeleton;

        public AnimationState AnimationState => _state ?? (_state = new AnimationState());
        public Skeleton Skeleton => _skeleton ?? (_skeleton = new Skeleton());

        protected virtual void Update() => AnimationState.Update(Time.deltaTime);
        protected internal override void OnStandInCloned() { _state = null; _skeleton = null; }
    }
}
