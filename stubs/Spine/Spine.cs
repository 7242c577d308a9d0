// Stand-in for the Spine runtime's Spine.AnimationState, TrackEntry and Spine.Unity.SkeletonAnimation (not the
// real library): animations set or queued are only recorded; no skeleton is animated.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public bool Loop;
        public float Delay;
    }

    public class AnimationState
    {
        // every SetAnimation/AddAnimation, in order
        public readonly List<TrackEntry> Entries = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return Record(trackIndex, animationName, loop, 0f);
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            return Record(trackIndex, animationName, loop, delay);
        }

        TrackEntry Record(int trackIndex, string animationName, bool loop, float delay)
        {
            var e = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop, Delay = delay };
            Entries.Add(e);
            return e;
        }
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
