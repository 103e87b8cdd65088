// Plain stand-in for the Spine animation runtime (Spine, Spine.Unity): SkeletonGraphic whose
// AnimationState remembers the animation set on each track (CurrentAnimation = the last one set) and
// whose Skeleton hands out bones by name (at the skeleton's origin unless the host moves them).
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public string CurrentAnimation { get; private set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            CurrentAnimation = animationName;
            return tracks[trackIndex] = new TrackEntry(trackIndex, animationName, loop);
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
    }

    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, string animationName, bool loop)
        {
            TrackIndex = trackIndex;
            AnimationName = animationName;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public string AnimationName { get; }
        public bool Loop { get; }
        public float TimeScale { get; set; } = 1;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        public Bone FindBone(string boneName)
        {
            if (!bones.TryGetValue(boneName, out var bone)) bones[boneName] = bone = new Bone();
            return bone;
        }
    }

    public class Bone
    {
        public float worldX, worldY;
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        public AnimationState AnimationState { get; } = new AnimationState();
        public Skeleton Skeleton { get; } = new Skeleton();
    }
}
