using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// One tween clip: moves the bound transform from startLocation (or from where it stood when the
/// track started) to endLocation over the clip.
/// </summary>
[Serializable]
public class TransformTweenBehaviour : PlayableBehaviour
{
    public enum TweenType
    {
        Linear,
        Deceleration,
        Harmonic
    }

    public Transform startLocation;
    public Transform endLocation;
    public bool tweenPosition = true;
    public bool tweenRotation = true;
    public TweenType tweenType;

    [HideInInspector] public Vector3 startingPosition;
    [HideInInspector] public Quaternion startingRotation = Quaternion.identity;

    public override void PrepareFrame(Playable playable, FrameData info)
    {
        if (startLocation != null)
        {
            startingPosition = startLocation.position;
            startingRotation = startLocation.rotation;
        }
    }

    /// <summary>
    /// Maps the clip's normalised time (0 to 1) to tween progress: the curves from (0,0) to (1,1),
    /// Deceleration leaving at a right angle's slope (pi/2) and arriving flat, Harmonic flat at both ends.
    /// </summary>
    public float EvaluateCurrentCurve(float time)
    {
        time = Mathf.Clamp01(time);
        float smooth = time * time * (3f - 2f * time);
        switch (tweenType)
        {
            case TweenType.Deceleration:
                return smooth + Mathf.PI * 0.5f * time * (1f - time) * (1f - time);
            case TweenType.Harmonic:
                return smooth;
            default:
                return time;
        }
    }
}
