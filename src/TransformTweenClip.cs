/*
 * Timeline clip for a transform tween that allows blending; each playable starts as a copy of the
 * template, then the start and end Transforms, stored as exposed references, are resolved through
 * the graph's resolver and set on that copy.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class TransformTweenClip : PlayableAsset, ITimelineClipAsset
{
    public ExposedReference<Transform> startLocation;
    public ExposedReference<Transform> endLocation;

    public TransformTweenBehaviour template = new TransformTweenBehaviour();



    public ClipCaps clipCaps
    {
        get { return ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<TransformTweenBehaviour>.Create(graph, template);
        TransformTweenBehaviour clone = playable.GetBehaviour();
        // The references point at scene objects, so they are resolved for each graph rather than
        // kept in the template.
        clone.startLocation = startLocation.Resolve(graph.GetResolver());
        clone.endLocation = endLocation.Resolve(graph.GetResolver());

        return playable;
    }
}
