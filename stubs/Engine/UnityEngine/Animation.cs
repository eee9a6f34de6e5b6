// Stand-in for the Unity engine: legacy Animation. A clip has a length and events; playing it
// calls each event's method by name on the object's components at the event's time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool legacy = true;
        public WrapMode wrapMode;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] string m_Playing;
        [NonSerialized] float m_End;

        public void AddClip(AnimationClip c, string newName) { c.name = newName; clips.Add(c); }
        public AnimationClip GetClip(string n) => clips.FirstOrDefault(c => c.name == n);
        public bool isPlaying => m_Playing != null && Time.time < m_End;
        public bool IsPlaying(string n) => isPlaying && m_Playing == n;
        public bool Play() => clip != null && Play(clip.name);
        public bool Play(PlayMode mode) => Play();
        /// <summary>
        /// PlayMode is ignored here; any Play stops the current clip, whereas Unity's StopSameLayer
        /// spares clips on other layers.
        /// </summary>
        public bool Play(string animation, PlayMode mode) => Play(animation);
        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            if (c == null) return false;
            Stop();
            m_Playing = animation;
            // wrapMode is ignored: the clip plays once and its events fire once, even where Unity
            // would loop it.
            m_End = Time.time + c.length;
            foreach (AnimationEvent e in c.events)
            {
                AnimationEvent ev = e;
                Engine.After(ev.time, () =>
                {
                    if (this && gameObject.activeInHierarchy && m_Playing == animation)
                        gameObject.SendMessage(ev.functionName, ev.stringParameter, SendMessageOptions.DontRequireReceiver);
                }, this, "event");
            }
            return true;
        }
        public void Stop() { Engine.CancelTimers(this, "event"); m_Playing = null; }
    }
}
