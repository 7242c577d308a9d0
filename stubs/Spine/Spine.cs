// Stand-in for the Spine runtime's Spine.AnimationState, TrackEntry and Spine.Unity.SkeletonAnimation (not the
// real library): animations set or queued are accepted and dropped; no skeleton is animated.

namespace Spine
{
    public class TrackEntry { }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) { return new TrackEntry(); }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) { return new TrackEntry(); }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get { return state ?? (state = new Spine.AnimationState()); }
        }

        internal override void ResetCopy()
        {
            base.ResetCopy();
            state = null;
        }
    }
}
