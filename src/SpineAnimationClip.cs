/*
 * Timeline clip for a Spine animation that allows no blending or other clip features; each
 * playable is a copy of the serialized animation settings, with the skeleton filled in later by
 * the track's mixer.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[Serializable]
public class SpineAnimationClip : PlayableAsset, ITimelineClipAsset
{
    public SpineAnimationBehaviour animation = new SpineAnimationBehaviour();
    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<SpineAnimationBehaviour>.Create(graph, animation);
        return playable;
    }
}
