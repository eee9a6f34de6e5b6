// Stand-in for the Spine runtime (spine-unity), a plain stand-in: the skeleton data asset and the
// animation reference asset. No skeleton file is read: a data asset holds only the animations asked
// of it by name (see SkeletonData), and a reference asset with no data asset gets a blank animation
// named after itself (its animationName, or else the asset's name).
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        /// <summary>Seconds over which one animation mixes into the next, unless set per entry.</summary>
        public float defaultMix = 0.2f;
        [NonSerialized] SkeletonData skeletonData;
        [NonSerialized] AnimationStateData stateData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null) skeletonData = new SkeletonData { Name = name };
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData == null) stateData = new AnimationStateData(GetSkeletonData(true));
            stateData.DefaultMix = defaultMix;
            return stateData;
        }
    }

    public class AnimationReferenceAsset : ScriptableObject
    {
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>The animation's name in the skeleton data; when empty, the asset's name is used.</summary>
        public string animationName;
        [NonSerialized] Animation animation;

        public Animation Animation
        {
            get
            {
                if (animation == null) Initialize();
                return animation;
            }
        }

        public void Initialize()
        {
            string n = string.IsNullOrEmpty(animationName) ? name : animationName;
            animation = skeletonDataAsset != null
                ? skeletonDataAsset.GetSkeletonData(true).FindAnimation(n)
                : new Animation(n, Animation.BlankDuration);
        }

        public static implicit operator Animation(AnimationReferenceAsset asset) => asset?.Animation;
    }
}
