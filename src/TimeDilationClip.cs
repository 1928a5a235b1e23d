/*
 * Timeline clip for time dilation that allows blending and extrapolation, so its weight can ramp
 * and hold past its ends; each playable copies the template's timeScale.
 */
using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[Serializable]
public class TimeDilationClip :PlayableAsset, ITimelineClipAsset
{
    public TimeDilationBehaviour template = new TimeDilationBehaviour();
    public ClipCaps clipCaps
    {
        get { return ClipCaps.Blending | ClipCaps.Extrapolation ;}
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TimeDilationBehaviour>.Create(graph, template);
        return playable;
    }
}
