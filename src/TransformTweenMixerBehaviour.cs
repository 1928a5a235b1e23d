using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Blends the tween clips into the bound Transform by weight; the part of the weight no clip covers
/// keeps the transform where it was.
/// </summary>
public class TransformTweenMixerBehaviour : PlayableBehaviour
{
    bool m_FirstFrameHappened;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        Transform trackBinding = playerData as Transform;
        if (trackBinding == null)
            return;

        Vector3 defaultPosition = trackBinding.position;
        Quaternion defaultRotation = trackBinding.rotation;

        int inputCount = playable.GetInputCount();

        float positionTotalWeight = 0f;
        float rotationTotalWeight = 0f;
        Vector3 blendedPosition = Vector3.zero;
        Quaternion blendedRotation = defaultRotation;

        for (int i = 0; i < inputCount; i++)
        {
            ScriptPlayable<TransformTweenBehaviour> playableInput = (ScriptPlayable<TransformTweenBehaviour>)playable.GetInput(i);
            TransformTweenBehaviour input = playableInput.GetBehaviour();

            if (input.endLocation == null)
                continue;

            // Without a start location the tween starts where the transform stood on the track's
            // first frame, also for clips that start later.
            if (!m_FirstFrameHappened && input.startLocation == null)
            {
                input.startingPosition = defaultPosition;
                input.startingRotation = defaultRotation;
            }

            float inputWeight = playable.GetInputWeight(i);
            if (inputWeight <= 0f)
                continue;

            double duration = playableInput.GetDuration();
            float normalisedTime = duration > 0 ? (float)(playableInput.GetTime() / duration) : 1f;
            float tweenProgress = input.EvaluateCurrentCurve(normalisedTime);

            if (input.tweenPosition)
            {
                positionTotalWeight += inputWeight;
                blendedPosition += Vector3.Lerp(input.startingPosition, input.endLocation.position, tweenProgress) * inputWeight;
            }

            if (input.tweenRotation)
            {
                rotationTotalWeight += inputWeight;
                Quaternion desiredRotation = Quaternion.Lerp(input.startingRotation, input.endLocation.rotation, tweenProgress);
                // Each clip pulls the rotation toward its own by its share of the weight so far.
                blendedRotation = Quaternion.Slerp(blendedRotation, desiredRotation, inputWeight / rotationTotalWeight);
            }
        }

        if (positionTotalWeight > 0f)
        {
            blendedPosition += defaultPosition * (1f - Mathf.Min(positionTotalWeight, 1f));
            trackBinding.position = blendedPosition;
        }

        if (rotationTotalWeight > 0f)
        {
            trackBinding.rotation = Quaternion.Slerp(defaultRotation, blendedRotation, Mathf.Min(rotationTotalWeight, 1f));
        }

        m_FirstFrameHappened = true;
    }

    public override void OnPlayableDestroy(Playable playable)
    {
        m_FirstFrameHappened = false;
    }
}
