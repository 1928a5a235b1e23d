/*
 * Per-clip data for time dilation: the time scale, 1 by default.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class TimeDilationBehaviour : PlayableBehaviour
{
    public float timeScale = 1f;
}
