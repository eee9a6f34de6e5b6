// Stand-in for the Spine runtime (spine-unity), a plain stand-in: SkeletonAnimation, the component
// that owns an AnimationState and advances it each frame by Time.deltaTime * timeScale. Its
// starting animation (AnimationName, with `loop`) is set on track 0 when it initialises (Awake or
// first use). Nothing is drawn; the MeshRenderer beside it is only there for the callers.
// SetInvincibilityOn/Off are not Spine members: the game calls them on SkeletonAnimation (its
// runtime copy had them, for the spawn-protection look); here they only keep the flag.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;
        [NonSerialized] AnimationState state;
        [NonSerialized] bool valid;
        [NonSerialized] bool invincible;

        public bool IsValid => valid;

        public AnimationState AnimationState
        {
            get { Initialize(false); return state; }
        }

        /// <summary>The name of the animation on track 0 (null if none); setting it plays it there.</summary>
        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (!valid) { _animationName = value; return; }
                if (_animationName == value)
                {
                    TrackEntry entry = state.GetCurrent(0);
                    if (entry != null && entry.Loop == loop) return;
                }
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        /// <summary>True between SetInvincibilityOn and SetInvincibilityOff.</summary>
        public bool IsInvincible => invincible;
        public void SetInvincibilityOn() { invincible = true; }
        public void SetInvincibilityOff() { invincible = false; }

        public void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            if (skeletonDataAsset == null)
            {
                skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
                skeletonDataAsset.name = name;
            }
            state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
            valid = true;
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        protected virtual void Awake() { Initialize(false); }

        protected virtual void Update()
        {
            if (!valid) return;
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
