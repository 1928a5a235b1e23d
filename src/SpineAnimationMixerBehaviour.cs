/*
 * Passes the track's bound SkeletonAnimation to the clips: each frame it reads the binding and
 * sets it on every input behaviour whose spine is still null, and it does nothing while the
 * binding is not a SkeletonAnimation.
 */
using UnityEngine;
using UnityEngine.Playables;
using Spine.Unity;

public class SpineAnimationMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        SkeletonAnimation spine = playerData as SkeletonAnimation;
        if (spine == null)
            return;

        int inputCount = playable.GetInputCount();

        for (int i = 0; i < inputCount; i++)
        {
            ScriptPlayable<SpineAnimationBehaviour> inputPlayable = (ScriptPlayable<SpineAnimationBehaviour>)playable.GetInput(i);
            SpineAnimationBehaviour input = inputPlayable.GetBehaviour();
            if (input.spine == null)
            {
                input.spine = spine;
            }
        }
    }
}
