// Stand-in for the Spine runtime (spine-csharp), a plain stand-in: skeleton data holds only named
// animations with a duration (no bones, no timelines, nothing is drawn). Because no real skeleton
// file is ever loaded, an animation asked for by a name the data does not hold yet is created blank
// (BlankDuration long) and kept, so clips still start and end.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>The kinds of AnimationState event, in the order Spine names them.</summary>
    public enum EventType { Start, Interrupt, End, Dispose, Complete, Event }

    /// <summary>A named clip of a given length; it poses nothing here.</summary>
    public class Animation
    {
        /// <summary>The length given to a blank animation (one made without skeleton data).</summary>
        public const float BlankDuration = 0.5f;

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }

        public override string ToString() => Name;
    }

    /// <summary>The loaded skeleton: here only its animations.</summary>
    public class SkeletonData
    {
        readonly List<Animation> animations = new List<Animation>();

        public string Name { get; set; }
        public List<Animation> Animations => animations;

        /// <summary>The animation of that name; a blank one is made and kept if the data has none yet.</summary>
        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName)) return null;
            foreach (Animation a in animations)
                if (a.Name == animationName) return a;
            var blank = new Animation(animationName, Animation.BlankDuration);
            animations.Add(blank);
            return blank;
        }
    }

    /// <summary>Mix durations between animations: only the default mix is used.</summary>
    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }

        public SkeletonData SkeletonData { get; }
        public float DefaultMix { get; set; }

        public float GetMix(Animation from, Animation to) => DefaultMix;
    }
}
