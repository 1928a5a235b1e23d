/*
 * When its clip starts, plays the named Spine animation on track 0, looped or not, provided a
 * skeleton and its animation state exist.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Spine.Unity;

[Serializable]
public class SpineAnimationBehaviour : PlayableBehaviour
{
    public SkeletonAnimation spine;
    public string name;
    public bool isLoop;

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        if (spine == null || spine.state == null)
            return;
        spine.state.SetAnimation(0, name, isLoop);
    }
}
