/*
 * Timeline track without a binding that holds TimeDilationClip clips and mixes them through a
 * TimeDilationMixerBehaviour, one input per clip.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

[TrackColor(0.855f, 0.8623f, 0.870f)]
[TrackClipType(typeof(TimeDilationClip))]

public class TimeDilationTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<TimeDilationMixerBehaviour>.Create(graph, inputCount);
    }
}
