// Stand-in for the spine-csharp runtime data types (Spine): skeleton data, animations with their event keys, bones, slots, attachments.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string name;
        public float duration;
        public List<Event> events = new List<Event>();

        /// <summary>
        /// A null name is accepted here, unlike spine-csharp's Animation, which throws
        /// ArgumentNullException.
        /// </summary>
        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name { get { return name; } }
        public float Duration { get { return duration; } set { duration = value; } }

        // Spine's EventTimeline.Apply: the keys in (lastTime, time], wrapping for looped clips.
        internal void CollectEvents(float lastTime, float time, bool loop, List<Event> fired)
        {
            if (loop && duration != 0)
            {
                time %= duration;
                if (lastTime > 0) lastTime %= duration;
            }
            if (events.Count == 0) return;
            if (lastTime > time)
            {
                CollectEvents(lastTime, float.MaxValue, false, fired);
                lastTime = -1f;
            }
            else if (lastTime >= events[events.Count - 1].time) return;
            if (time < events[0].time) return;
            foreach (Event e in events)
                if (e.time > lastTime && e.time <= time) fired.Add(e);
        }

        public override string ToString() { return name; }
    }

    public class EventData
    {
        public string name;
        public int Int;
        public float Float;
        public string String;

        public EventData(string name) { this.name = name; }

        public string Name { get { return name; } }
        public override string ToString() { return name; }
    }

    public class Event
    {
        public EventData data;
        public float time;
        public int Int;
        public float Float;
        public string String;

        public Event(float time, EventData data)
        {
            this.time = time;
            this.data = data;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }

        public EventData Data { get { return data; } }
        public override string ToString() { return data.name; }
    }

    public class Attachment
    {
        public string name;
        public Attachment(string name) { this.name = name; }
        public string Name { get { return name; } }
        public override string ToString() { return name; }
    }

    public class RegionAttachment : Attachment
    {
        public RegionAttachment(string name) : base(name) { }
    }

    public class BoneData
    {
        public int index;
        public string name;
        public BoneData parent;
        public float x, y;

        public BoneData(int index, string name, BoneData parent)
        {
            this.index = index;
            this.name = name;
            this.parent = parent;
        }
    }

    public class SlotData
    {
        public int index;
        public string name;
        public BoneData boneData;
        public string attachmentName;

        public SlotData(int index, string name, BoneData boneData)
        {
            this.index = index;
            this.name = name;
            this.boneData = boneData;
        }
    }

    public class Skin
    {
        public string name;
        public Skin(string name) { this.name = name; }
        public string Name { get { return name; } }
    }

    public class SkeletonData
    {
        public string name;
        public List<BoneData> bones = new List<BoneData>();
        public List<SlotData> slots = new List<SlotData>();
        public List<Skin> skins = new List<Skin>();
        public List<EventData> events = new List<EventData>();
        public List<Animation> animations = new List<Animation>();
        public Skin defaultSkin;

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException("animationName", "animationName cannot be null.");
            foreach (Animation a in animations) if (a.name == animationName) return a;
            return null;
        }

        public BoneData FindBone(string boneName)
        {
            if (boneName == null) throw new ArgumentNullException("boneName", "boneName cannot be null.");
            foreach (BoneData b in bones) if (b.name == boneName) return b;
            return null;
        }

        public Skin FindSkin(string skinName)
        {
            if (skinName == null) throw new ArgumentNullException("skinName", "skinName cannot be null.");
            foreach (Skin s in skins) if (s.name == skinName) return s;
            return null;
        }

        public EventData FindEvent(string eventDataName)
        {
            if (eventDataName == null) throw new ArgumentNullException("eventDataName", "eventDataName cannot be null.");
            foreach (EventData e in events) if (e.name == eventDataName) return e;
            return null;
        }

        public override string ToString() { return name ?? base.ToString(); }
    }

    public class Bone
    {
        public BoneData data;
        public Skeleton skeleton;
        public Bone parent;
        public float x, y;

        public Bone(BoneData data, Skeleton skeleton, Bone parent)
        {
            this.data = data;
            this.skeleton = skeleton;
            this.parent = parent;
            SetToSetupPose();
        }

        // World position relative to the skeleton's GameObject: local offsets summed up the chain
        // (bones carry no rotation here), mirrored by the skeleton's flips, plus the skeleton offset.
        public float WorldX
        {
            get
            {
                float wx = 0;
                for (Bone b = this; b != null; b = b.parent) wx += b.x;
                return (skeleton.flipX ? -wx : wx) + skeleton.x;
            }
        }

        public float WorldY
        {
            get
            {
                float wy = 0;
                for (Bone b = this; b != null; b = b.parent) wy += b.y;
                return (skeleton.flipY ? -wy : wy) + skeleton.y;
            }
        }

        public void SetToSetupPose()
        {
            x = data.x;
            y = data.y;
        }

        public override string ToString() { return data.name; }
    }

    public class Slot
    {
        public SlotData data;
        public Bone bone;
        public Attachment attachment;

        public Slot(SlotData data, Bone bone)
        {
            this.data = data;
            this.bone = bone;
            SetToSetupPose();
        }

        public Attachment Attachment { get { return attachment; } set { attachment = value; } }

        /// <summary>
        /// A new plain Attachment is made from the setup name on every call; spine-csharp looks it
        /// up through the skeleton's skins instead, and also resets the slot's color.
        /// </summary>
        public void SetToSetupPose()
        {
            attachment = string.IsNullOrEmpty(data.attachmentName) ? null : new Attachment(data.attachmentName);
        }

        public override string ToString() { return data.name; }
    }

    public class Skeleton
    {
        public SkeletonData data;
        public List<Bone> bones = new List<Bone>();
        public List<Slot> slots = new List<Slot>();
        public Skin skin;
        public float x, y, time;
        public bool flipX, flipY;
        internal object owner;

        public Skeleton(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
            this.data = data;
            foreach (BoneData bd in data.bones)
                bones.Add(new Bone(bd, this, bd.parent == null ? null : bones[bd.parent.index]));
            foreach (SlotData sd in data.slots)
                slots.Add(new Slot(sd, sd.boneData == null ? null : bones[sd.boneData.index]));
        }

        public Skin Skin { get { return skin; } set { skin = value; } }
        public bool FlipX { get { return flipX; } set { flipX = value; } }

        public void Update(float delta) { time += delta; }

        public void SetToSetupPose()
        {
            SetBonesToSetupPose();
            SetSlotsToSetupPose();
        }

        public void SetBonesToSetupPose()
        {
            foreach (Bone b in bones) b.SetToSetupPose();
        }

        public void SetSlotsToSetupPose()
        {
            foreach (Slot s in slots) s.SetToSetupPose();
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null) throw new ArgumentNullException("boneName", "boneName cannot be null.");
            foreach (Bone b in bones) if (b.data.name == boneName) return b;
            return null;
        }

        public Slot FindSlot(string slotName)
        {
            if (slotName == null) throw new ArgumentNullException("slotName", "slotName cannot be null.");
            foreach (Slot s in slots) if (s.data.name == slotName) return s;
            return null;
        }

        public void SetSkin(string skinName)
        {
            Skin found = data.FindSkin(skinName);
            if (found == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
            SetSkin(found);
        }

        /// <summary>
        /// Only the skin reference is stored; spine-csharp's SetSkin also swaps the slots'
        /// attachments for those of the new skin.
        /// </summary>
        public void SetSkin(Skin newSkin) { skin = newSkin; }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData;
        public float defaultMix;
        readonly Dictionary<string, float> mixes = new Dictionary<string, float>();

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null) throw new ArgumentNullException("skeletonData", "skeletonData cannot be null.");
            this.skeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get { return skeletonData; } }

        public void SetMix(string fromName, string toName, float duration)
        {
            Animation from = skeletonData.FindAnimation(fromName);
            if (from == null) throw new ArgumentException("Animation not found: " + fromName, "fromName");
            Animation to = skeletonData.FindAnimation(toName);
            if (to == null) throw new ArgumentException("Animation not found: " + toName, "toName");
            SetMix(from, to, duration);
        }

        public void SetMix(Animation from, Animation to, float duration)
        {
            mixes[from.name + "\n" + to.name] = duration;
        }

        /// <summary>
        /// A null from or to gives defaultMix here; spine-csharp's GetMix throws
        /// ArgumentNullException instead.
        /// </summary>
        public float GetMix(Animation from, Animation to)
        {
            float duration;
            if (from != null && to != null && mixes.TryGetValue(from.name + "\n" + to.name, out duration)) return duration;
            return defaultMix;
        }
    }
}
