/*
 * Timeline track that binds to a SkeletonAnimation, holds SpineAnimationClip clips and combines
 * them through a SpineAnimationMixerBehaviour with one input per clip.
 */
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;
using Spine.Unity;

[TrackColor(0.855f, 0.8623f, 0.870f)]
[TrackClipType(typeof(SpineAnimationClip))]
[TrackBindingType(typeof(SkeletonAnimation))]
public class SpineAnimationTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<SpineAnimationMixerBehaviour>.Create(graph, inputCount);
    }
}
