// Stand-in for the Spine runtime (spine-csharp), a plain stand-in: AnimationState and TrackEntry.
// It records which animation plays on which track and raises the track events the way the runtime
// does, without posing anything:
// - SetAnimation puts a new entry on the track (Start). The entry it replaces gets Interrupt, and
//   End once the new entry's mix duration has passed (at a later Update); an entry that was never
//   updated is dropped at once (Interrupt + End) and the new one mixes from what it was mixing from.
// - Complete fires when a non-looping entry reaches its animation's duration, and at the end of
//   each loop of a looping entry; the entry then stays current (holding its last pose).
// - SetEmptyAnimation plays the empty animation, which leaves the track (End) after its mix.
// - ClearTrack ends the track's entry and every entry it was mixing from.
// Events are queued and handed out after the state is consistent, so a handler may set animations.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);

        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<KeyValuePair<EventType, TrackEntry>> queue = new List<KeyValuePair<EventType, TrackEntry>>();
        bool draining;

        public event TrackEntryDelegate Start, Interrupt, End, Complete;

        public AnimationState(AnimationStateData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public AnimationStateData Data => data;
        /// <summary>Speed of every track (multiplies each entry's own TimeScale).</summary>
        public float TimeScale { get; set; } = 1f;
        /// <summary>The current entry of each track (null where a track is empty).</summary>
        public IReadOnlyList<TrackEntry> Tracks => tracks;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.SkeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            bool interrupt = true;
            TrackEntry current = tracks[trackIndex];
            if (current != null && !current.applied)
            {
                // Never updated: it is not mixed from, it simply goes.
                tracks[trackIndex] = current.MixingFrom;
                Enqueue(EventType.Interrupt, current);
                Enqueue(EventType.End, current);
                current = current.MixingFrom;
                interrupt = false;
            }
            var entry = new TrackEntry(this, trackIndex, animation, loop)
            {
                MixDuration = current == null ? 0f : data.GetMix(current.Animation, animation)
            };
            tracks[trackIndex] = entry;
            if (current != null)
            {
                if (interrupt) Enqueue(EventType.Interrupt, current);
                entry.MixingFrom = current;
            }
            Enqueue(EventType.Start, entry);
            Drain();
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = SetAnimation(trackIndex, EmptyAnimation, false);
            entry.MixDuration = mixDuration;
            entry.TrackEnd = mixDuration;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            for (TrackEntry e = current; e != null; e = e.MixingFrom) Enqueue(EventType.End, e);
            Drain();
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                tracks[i] = null;
                for (TrackEntry e = current; e != null; e = e.MixingFrom) Enqueue(EventType.End, e);
            }
            Drain();
        }

        /// <summary>Advances every track by delta seconds (times TimeScale) and raises the events due.</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                float last = current.applied ? current.TrackTime : -1f;
                current.TrackTime += delta * current.TimeScale;
                current.applied = true;

                float duration = current.Animation.Duration;
                if (current.Loop)
                {
                    if (duration > 0 && Math.Floor(current.TrackTime / duration) > Math.Floor(Math.Max(last, 0f) / duration))
                        Enqueue(EventType.Complete, current);
                }
                else if (last < duration && current.TrackTime >= duration)
                    Enqueue(EventType.Complete, current);

                UpdateMixingFrom(current, delta);

                if (current.TrackTime >= current.TrackEnd && current.MixingFrom == null)
                {
                    tracks[i] = null;
                    Enqueue(EventType.End, current);
                }
            }
            Drain();
        }

        void UpdateMixingFrom(TrackEntry to, float delta)
        {
            TrackEntry from = to.MixingFrom;
            if (from == null) return;
            UpdateMixingFrom(from, delta);
            from.TrackTime += delta * from.TimeScale;
            to.MixTime += delta;
            if (to.MixTime >= to.MixDuration)
            {
                to.MixingFrom = from.MixingFrom;
                Enqueue(EventType.End, from);
            }
        }

        void Enqueue(EventType type, TrackEntry entry) { queue.Add(new KeyValuePair<EventType, TrackEntry>(type, entry)); }

        void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                // A handler may set animations: their events join this queue and are handed out here.
                for (int i = 0; i < queue.Count; i++)
                {
                    TrackEntry entry = queue[i].Value;
                    switch (queue[i].Key)
                    {
                        case EventType.Start: entry.RaiseStart(); Start?.Invoke(entry); break;
                        case EventType.Interrupt: entry.RaiseInterrupt(); Interrupt?.Invoke(entry); break;
                        case EventType.End: entry.RaiseEnd(); End?.Invoke(entry); break;
                        case EventType.Complete: entry.RaiseComplete(); Complete?.Invoke(entry); break;
                    }
                }
            }
            finally
            {
                queue.Clear();
                draining = false;
            }
        }

        public override string ToString()
        {
            var names = new List<string>();
            foreach (TrackEntry e in tracks) if (e != null) names.Add(e.ToString());
            return names.Count == 0 ? "<none>" : string.Join(", ", names);
        }
    }

    /// <summary>One animation playing on a track.</summary>
    public class TrackEntry
    {
        internal bool applied;

        internal TrackEntry(AnimationState state, int trackIndex, Animation animation, bool loop)
        {
            AnimationState = state;
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Complete;

        public AnimationState AnimationState { get; }
        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        /// <summary>Seconds since the entry started (its own time scale applied).</summary>
        public float TrackTime { get; set; }
        /// <summary>Track time at which the entry leaves the track (the empty animation uses its mix).</summary>
        public float TrackEnd { get; set; } = float.MaxValue;
        public float MixDuration { get; set; }
        public float MixTime { get; set; }
        /// <summary>The entry this one is mixing from, until the mix is done.</summary>
        public TrackEntry MixingFrom { get; internal set; }
        /// <summary>True once the animation has played to its end at least once.</summary>
        public bool IsComplete => TrackTime >= Animation.Duration;

        internal void RaiseStart() { Start?.Invoke(this); }
        internal void RaiseInterrupt() { Interrupt?.Invoke(this); }
        internal void RaiseEnd() { End?.Invoke(this); }
        internal void RaiseComplete() { Complete?.Invoke(this); }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }
}
