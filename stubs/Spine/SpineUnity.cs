// Stand-in for the spine-unity runtime (Spine.Unity): the skeleton data asset read from Resources, SkeletonRenderer /
// SkeletonAnimation components that build a Skeleton and an AnimationState and advance it every frame, bone followers,
// the inspector attributes, and the sprite-to-attachment extension of Spine.Unity.Modules.AttachmentTools.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    // Skeleton data of one character: a ScriptableObject resource (Resources/Spine/<name>.json).
    public class SkeletonDataAsset : ScriptableObject
    {
        [Serializable]
        public class EventKey
        {
            public string name;
            public float time;
            public int intValue;
            public float floatValue;
            public string stringValue;
        }

        [Serializable]
        public class AnimationInfo
        {
            public string name;
            public float duration;
            public List<EventKey> events = new List<EventKey>();
        }

        [Serializable]
        public class BoneInfo
        {
            public string name;
            public string parent;
            public float x, y;
        }

        [Serializable]
        public class SlotInfo
        {
            public string name;
            public string bone;
            public string attachment;
        }

        [Serializable]
        public class MixInfo
        {
            public string from;
            public string to;
            public float duration;
        }

        public List<AnimationInfo> animations = new List<AnimationInfo>();
        public List<BoneInfo> bones = new List<BoneInfo>();
        public List<SlotInfo> slots = new List<SlotInfo>();
        public List<string> skins = new List<string>();
        public float defaultMix;
        public List<MixInfo> mixes = new List<MixInfo>();

        [NonSerialized] SkeletonData skeletonData;
        [NonSerialized] AnimationStateData stateData;

        /// <summary>
        /// quiet is ignored, and the data comes from this asset's serialized lists rather than from
        /// a skeleton JSON or binary file and an atlas, as spine-unity reads them.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData != null) return skeletonData;
            var data = new SkeletonData { name = name };
            if (bones != null)
                foreach (BoneInfo b in bones)
                {
                    BoneData parent = string.IsNullOrEmpty(b.parent) ? null : data.FindBone(b.parent);
                    data.bones.Add(new BoneData(data.bones.Count, b.name, parent) { x = b.x, y = b.y });
                }
            if (slots != null)
                foreach (SlotInfo s in slots)
                {
                    BoneData bone = string.IsNullOrEmpty(s.bone) ? (data.bones.Count > 0 ? data.bones[0] : null) : data.FindBone(s.bone);
                    data.slots.Add(new SlotData(data.slots.Count, s.name, bone) { attachmentName = s.attachment });
                }
            data.defaultSkin = new Skin("default");
            data.skins.Add(data.defaultSkin);
            if (skins != null)
                foreach (string s in skins)
                    if (data.FindSkin(s) == null) data.skins.Add(new Skin(s));
            if (animations != null)
                foreach (AnimationInfo a in animations)
                {
                    var animation = new Animation(a.name, a.duration);
                    if (a.events != null)
                        foreach (EventKey k in a.events)
                        {
                            EventData ed = data.FindEvent(k.name);
                            if (ed == null)
                            {
                                ed = new EventData(k.name) { Int = k.intValue, Float = k.floatValue, String = k.stringValue };
                                data.events.Add(ed);
                            }
                            animation.events.Add(new Event(k.time, ed) { Int = k.intValue, Float = k.floatValue, String = k.stringValue });
                        }
                    animation.events.Sort((x, y) => x.time.CompareTo(y.time));
                    data.animations.Add(animation);
                }
            skeletonData = data;
            return data;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData != null) return stateData;
            SkeletonData data = GetSkeletonData(false);
            stateData = new AnimationStateData(data) { defaultMix = defaultMix };
            if (mixes != null)
                foreach (MixInfo m in mixes) stateData.SetMix(m.from, m.to, m.duration);
            return stateData;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "";
        public bool initialFlipX, initialFlipY;

        // Built per component on first need; a shallow copy made by Instantiate is detected by its owner and rebuilt.
        [NonSerialized] protected Skeleton skeletonInstance;

        public bool valid { get { return skeletonInstance != null && ReferenceEquals(skeletonInstance.owner, this); } }

        public Skeleton skeleton { get { Initialize(false); return skeletonInstance; } }
        public Skeleton Skeleton { get { return skeleton; } }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData { name = "<none>" };
            skeletonInstance = new Skeleton(data) { owner = this, flipX = initialFlipX, flipY = initialFlipY };
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") skeletonInstance.SetSkin(initialSkinName);
            InitializeState(data);
        }

        protected virtual void InitializeState(SkeletonData data) { }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public string _animationName = "";
        public bool loop;
        public float timeScale = 1;

        [NonSerialized] AnimationState stateInstance;

        public AnimationState state { get { Initialize(false); return stateInstance; } }
        public AnimationState AnimationState { get { return state; } }

        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                TrackEntry entry = stateInstance.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
            set
            {
                if (_animationName == value) return;
                _animationName = value;
                if (!valid) return;
                if (string.IsNullOrEmpty(value)) stateInstance.ClearTrack(0);
                else stateInstance.SetAnimation(0, value, loop);
            }
        }

        protected override void InitializeState(SkeletonData data)
        {
            AnimationStateData stateData = skeletonDataAsset != null ? skeletonDataAsset.GetAnimationStateData() : new AnimationStateData(data);
            stateInstance = new AnimationState(stateData);
            if (!string.IsNullOrEmpty(_animationName))
            {
                Animation animation = data.FindAnimation(_animationName);
                if (animation != null) stateInstance.SetAnimation(0, animation, loop);
            }
        }

        public virtual void Update()
        {
            if (!valid) Initialize(false);
            float delta = Time.deltaTime * timeScale;
            skeletonInstance.Update(delta);
            stateInstance.Update(delta);
            stateInstance.Apply(skeletonInstance);
        }
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
        public enum Mode { Follow, Override }

        public string boneName;
        public Mode mode;
        public SkeletonRenderer skeletonRenderer;

        public Bone bone
        {
            get
            {
                SkeletonRenderer r = skeletonRenderer != null ? skeletonRenderer : GetComponentInParent<SkeletonRenderer>();
                return r == null || string.IsNullOrEmpty(boneName) ? null : r.skeleton.FindBone(boneName);
            }
        }

        /// <summary>
        /// Only the local position is copied in Follow mode. spine-unity also follows rotation and
        /// scale, and in Override mode writes the transform back into the bone, which does nothing
        /// in this stub.
        /// </summary>
        void LateUpdate()
        {
            if (mode != Mode.Follow) return;
            Bone b = bone;
            if (b == null) return;
            transform.localPosition = new Vector3(b.x, b.y, transform.localPosition.z);
        }
    }

    public class SpineAttributeBase : PropertyAttribute
    {
        public string dataField = "";
        public string startsWith = "";
        public bool includeNone = true;
    }

    public class SpineSlot : SpineAttributeBase
    {
        public bool containsBoundingBoxes;

        public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.containsBoundingBoxes = containsBoundingBoxes;
            this.includeNone = includeNone;
        }
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
        }
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class SpriteAttachmentExtensions
    {
        /// <summary>
        /// The shader is ignored: this gives a RegionAttachment named after the sprite, with no
        /// region or texture. spine-unity builds the attachment from a premultiplied-alpha copy of
        /// the sprite's texture.
        /// </summary>
        public static RegionAttachment ToRegionAttachmentPMAClone(this Sprite sprite, Shader shader)
        {
            if (sprite == null) throw new ArgumentNullException("sprite");
            return new RegionAttachment(sprite.name);
        }
    }
}
