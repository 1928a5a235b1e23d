// Stand-in for spine-csharp's AnimationState and TrackEntry (Spine): tracks of entries that advance with Update,
// queued entries, empty animations and mixes, with Start/Interrupt/End/Dispose/Complete/Event callbacks fired by Apply.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        static readonly Animation EmptyAnimation = new Animation("<empty>", 0);

        public event TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        public event TrackEntryEventDelegate Event;

        public AnimationStateData data;
        public readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float timeScale = 1;
        readonly List<Spine.Event> events = new List<Spine.Event>();
        readonly List<KeyValuePair<int, object[]>> queue = new List<KeyValuePair<int, object[]>>();
        bool drainDisabled;

        const int EvStart = 0, EvInterrupt = 1, EvEnd = 2, EvDispose = 3, EvComplete = 4, EvEvent = 5;

        public AnimationState(AnimationStateData data)
        {
            if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
            this.data = data;
        }

        public AnimationStateData Data { get { return data; } }
        public float TimeScale { get { return timeScale; } set { timeScale = value; } }

        public void Update(float delta)
        {
            delta *= timeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                current.animationLast = current.nextAnimationLast;
                current.trackLast = current.nextTrackLast;
                float currentDelta = delta * current.timeScale;
                if (current.delay > 0)
                {
                    current.delay -= currentDelta;
                    if (current.delay > 0) continue;
                    currentDelta = -current.delay;
                    current.delay = 0;
                }
                TrackEntry next = current.next;
                if (next != null)
                {
                    // The queued entry starts once the current one has played for next.delay, keeping the leftover time.
                    float nextTime = current.trackLast - next.delay;
                    if (nextTime >= 0)
                    {
                        next.delay = 0;
                        next.trackTime = nextTime + delta * next.timeScale;
                        current.trackTime += currentDelta;
                        SetCurrent(i, next, true);
                        while (next.mixingFrom != null)
                        {
                            next.mixTime += currentDelta;
                            next = next.mixingFrom;
                        }
                        continue;
                    }
                }
                else if (current.trackLast >= current.trackEnd && current.mixingFrom == null)
                {
                    // Nothing queued and the entry's end is reached (empty animations): the track is cleared.
                    tracks[i] = null;
                    QueueEvent(EvEnd, current, null);
                    DisposeNext(current);
                    continue;
                }
                if (current.mixingFrom != null && UpdateMixingFrom(current, delta))
                {
                    TrackEntry from = current.mixingFrom;
                    current.mixingFrom = null;
                    while (from != null)
                    {
                        QueueEvent(EvEnd, from, null);
                        from = from.mixingFrom;
                    }
                }
                current.trackTime += currentDelta;
            }
            Drain();
        }

        bool UpdateMixingFrom(TrackEntry to, float delta)
        {
            TrackEntry from = to.mixingFrom;
            if (from == null) return true;
            bool finished = UpdateMixingFrom(from, delta);
            from.animationLast = from.nextAnimationLast;
            from.trackLast = from.nextTrackLast;
            if (to.mixTime > 0 && (to.mixTime >= to.mixDuration || to.timeScale == 0))
            {
                to.mixingFrom = from.mixingFrom;
                QueueEvent(EvEnd, from, null);
                return finished;
            }
            from.trackTime += delta * from.timeScale;
            to.mixTime += delta * to.timeScale;
            return false;
        }

        // Fires the event keys passed since the last Apply and the completions; the skeleton pose itself is not computed.
        public bool Apply(Skeleton skeleton)
        {
            bool applied = false;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null || current.delay > 0) continue;
                applied = true;
                if (current.mixingFrom != null) ApplyMixingFrom(current);
                float animationTime = current.AnimationTime;
                events.Clear();
                current.animation.CollectEvents(current.animationLast, animationTime, current.loop, events);
                QueueEvents(current, animationTime);
                current.nextAnimationLast = animationTime;
                current.nextTrackLast = current.trackTime;
            }
            Drain();
            return applied;
        }

        /// <summary>
        /// Only the event keys and Complete of the entry being mixed out are gathered here;
        /// spine-csharp also applies that entry's timelines to the skeleton, weighted by the mix.
        /// </summary>
        void ApplyMixingFrom(TrackEntry to)
        {
            TrackEntry from = to.mixingFrom;
            if (from.mixingFrom != null) ApplyMixingFrom(from);
            float animationTime = from.AnimationTime;
            float mix = to.mixDuration == 0 ? 1 : Math.Min(1, to.mixTime / to.mixDuration);
            events.Clear();
            if (mix < from.eventThreshold) from.animation.CollectEvents(from.animationLast, animationTime, from.loop, events);
            if (to.mixDuration > 0) QueueEvents(from, animationTime);
            from.nextAnimationLast = animationTime;
            from.nextTrackLast = from.trackTime;
        }

        void QueueEvents(TrackEntry entry, float animationTime)
        {
            float animationStart = entry.animationStart, animationEnd = entry.animationEnd;
            float duration = animationEnd - animationStart;
            float trackLastWrapped = entry.trackLast % duration;
            int i = 0, n = events.Count;
            for (; i < n; i++)
            {
                Spine.Event e = events[i];
                if (e.time < trackLastWrapped) break;
                if (e.time > animationEnd) continue;
                QueueEvent(EvEvent, entry, e);
            }
            bool complete;
            if (entry.loop) complete = duration == 0 || trackLastWrapped > entry.trackTime % duration;
            else complete = animationTime >= animationEnd && entry.animationLast < animationEnd;
            if (complete) QueueEvent(EvComplete, entry, null);
            for (; i < n; i++)
            {
                Spine.Event e = events[i];
                if (e.time < animationStart) continue;
                QueueEvent(EvEvent, entry, e);
            }
        }

        public void ClearTracks()
        {
            bool oldDrainDisabled = drainDisabled;
            drainDisabled = true;
            for (int i = 0, n = tracks.Count; i < n; i++) ClearTrack(i);
            tracks.Clear();
            drainDisabled = oldDrainDisabled;
            Drain();
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count) return;
            TrackEntry current = tracks[trackIndex];
            if (current == null) return;
            QueueEvent(EvEnd, current, null);
            DisposeNext(current);
            TrackEntry entry = current;
            while (true)
            {
                TrackEntry from = entry.mixingFrom;
                if (from == null) break;
                QueueEvent(EvEnd, from, null);
                entry.mixingFrom = null;
                entry = from;
            }
            tracks[current.trackIndex] = null;
            Drain();
        }

        void SetCurrent(int index, TrackEntry current, bool interrupt)
        {
            TrackEntry from = ExpandToIndex(index);
            tracks[index] = current;
            if (from != null)
            {
                if (interrupt) QueueEvent(EvInterrupt, from, null);
                current.mixingFrom = from;
                current.mixTime = 0;
            }
            QueueEvent(EvStart, current, null);
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.skeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
            bool interrupt = true;
            TrackEntry current = ExpandToIndex(trackIndex);
            if (current != null)
            {
                if (current.nextTrackLast == -1)
                {
                    // An entry that was never applied is replaced without mixing from it.
                    tracks[trackIndex] = current.mixingFrom;
                    QueueEvent(EvInterrupt, current, null);
                    QueueEvent(EvEnd, current, null);
                    DisposeNext(current);
                    current = current.mixingFrom;
                    interrupt = false;
                }
                else DisposeNext(current);
            }
            TrackEntry entry = NewTrackEntry(trackIndex, animation, loop, current);
            SetCurrent(trackIndex, entry, interrupt);
            Drain();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Animation animation = data.skeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return AddAnimation(trackIndex, animation, loop, delay);
        }

        // delay > 0: seconds after the previous entry started; delay <= 0: when the previous entry ends (less the mix).
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            if (animation == null) throw new ArgumentNullException("animation", "animation cannot be null.");
            TrackEntry last = ExpandToIndex(trackIndex);
            if (last != null)
                while (last.next != null) last = last.next;
            TrackEntry entry = NewTrackEntry(trackIndex, animation, loop, last);
            if (last == null)
            {
                SetCurrent(trackIndex, entry, true);
                Drain();
            }
            else
            {
                last.next = entry;
                if (delay <= 0)
                {
                    float duration = last.animationEnd - last.animationStart;
                    if (duration != 0)
                    {
                        if (last.loop) delay += duration * (1 + (int)(last.trackTime / duration));
                        else delay += Math.Max(duration, last.trackTime);
                        delay -= data.GetMix(last.animation, animation);
                    }
                    else delay = last.trackTime;
                }
            }
            entry.delay = delay;
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = SetAnimation(trackIndex, EmptyAnimation, false);
            entry.mixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            if (delay <= 0) delay -= mixDuration;
            TrackEntry entry = AddAnimation(trackIndex, EmptyAnimation, false, delay);
            entry.mixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < 0 || trackIndex >= tracks.Count ? null : tracks[trackIndex];
        }

        TrackEntry ExpandToIndex(int index)
        {
            if (index < 0) throw new ArgumentOutOfRangeException("index", "index must be >= 0.");
            if (index < tracks.Count) return tracks[index];
            while (tracks.Count <= index) tracks.Add(null);
            return null;
        }

        TrackEntry NewTrackEntry(int trackIndex, Animation animation, bool loop, TrackEntry last)
        {
            TrackEntry entry = new TrackEntry();
            entry.trackIndex = trackIndex;
            entry.animation = animation;
            entry.loop = loop;
            entry.animationEnd = animation.duration;
            entry.mixDuration = last == null ? 0 : data.GetMix(last.animation, animation);
            return entry;
        }

        void DisposeNext(TrackEntry entry)
        {
            TrackEntry next = entry.next;
            while (next != null)
            {
                QueueEvent(EvDispose, next, null);
                next = next.next;
            }
            entry.next = null;
        }

        void QueueEvent(int type, TrackEntry entry, Spine.Event e)
        {
            queue.Add(new KeyValuePair<int, object[]>(type, new object[] { entry, e }));
        }

        // Listeners may change the state; what they queue is delivered in the same drain.
        void Drain()
        {
            if (drainDisabled) return;
            drainDisabled = true;
            for (int i = 0; i < queue.Count; i++)
            {
                TrackEntry entry = (TrackEntry)queue[i].Value[0];
                Spine.Event e = (Spine.Event)queue[i].Value[1];
                switch (queue[i].Key)
                {
                    case EvStart:
                        entry.OnStart();
                        if (Start != null) Start(entry);
                        break;
                    case EvInterrupt:
                        entry.OnInterrupt();
                        if (Interrupt != null) Interrupt(entry);
                        break;
                    case EvEnd:
                        entry.OnEnd();
                        if (End != null) End(entry);
                        goto case EvDispose;
                    case EvDispose:
                        entry.OnDispose();
                        if (Dispose != null) Dispose(entry);
                        break;
                    case EvComplete:
                        entry.OnComplete();
                        if (Complete != null) Complete(entry);
                        break;
                    case EvEvent:
                        entry.OnEvent(e);
                        if (Event != null) Event(entry, e);
                        break;
                }
            }
            queue.Clear();
            drainDisabled = false;
        }

        public override string ToString()
        {
            var names = new List<string>();
            foreach (TrackEntry t in tracks) if (t != null) names.Add(t.ToString());
            return names.Count == 0 ? "<none>" : string.Join(", ", names);
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        public TrackEntry next, mixingFrom;
        public int trackIndex;
        public bool loop;
        public float eventThreshold;
        public float animationStart, animationEnd, animationLast = -1, nextAnimationLast = -1;
        public float delay, trackTime, trackLast = -1, nextTrackLast = -1, trackEnd = float.MaxValue, timeScale = 1;
        public float mixTime, mixDuration;

        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Dispose, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnStart() { if (Start != null) Start(this); }
        internal void OnInterrupt() { if (Interrupt != null) Interrupt(this); }
        internal void OnEnd() { if (End != null) End(this); }
        internal void OnDispose() { if (Dispose != null) Dispose(this); }
        internal void OnComplete() { if (Complete != null) Complete(this); }
        internal void OnEvent(Spine.Event e) { if (Event != null) Event(this, e); }

        public int TrackIndex { get { return trackIndex; } }
        public Animation Animation { get { return animation; } }
        public bool Loop { get { return loop; } set { loop = value; } }
        public float TrackTime { get { return trackTime; } set { trackTime = value; } }

        public float AnimationTime
        {
            get
            {
                if (loop)
                {
                    float duration = animationEnd - animationStart;
                    if (duration == 0) return animationStart;
                    return (trackTime % duration) + animationStart;
                }
                return Math.Min(trackTime + animationStart, animationEnd);
            }
        }

        public override string ToString() { return animation == null ? "<none>" : animation.name; }
    }
}
