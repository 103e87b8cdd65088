// Plain stand-in for the Spine animation runtime (Spine, Spine.Unity): SkeletonGraphic whose
// AnimationState remembers the last animation set (CurrentAnimation) and whose Skeleton hands out
// bones by name (at the skeleton's origin unless the host moves them).
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public string CurrentAnimation { get; private set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            CurrentAnimation = animationName;
            return new TrackEntry();
        }
    }

    public class TrackEntry
    {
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
