/*
 * Per-clip data for a screen fade: the colour, black unless changed.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class ScreenFaderBehaviour : PlayableBehaviour
{
    public Color color = Color.black;
}
