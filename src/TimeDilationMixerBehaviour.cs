/*
 * Drives the global Time.timeScale from the track's clips: it remembers the scale when the graph
 * starts, blends clip scales by weight each frame, and restores the remembered scale when the
 * graph stops.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimeDilationMixerBehaviour : PlayableBehaviour
{
    float m_OldTimeScale = 1f;

    public override void OnGraphStart(Playable playable)
    {
        m_OldTimeScale = Time.timeScale;
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        int inputCount = playable.GetInputCount();

        float blendedTimeScale = 0f;
        float totalWeight = 0f;

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            totalWeight += inputWeight;

            var inputPlayable = (ScriptPlayable<TimeDilationBehaviour>)playable.GetInput(i);
            var input = inputPlayable.GetBehaviour();

            blendedTimeScale += inputWeight * input.timeScale;
        }
        // Weight no clip covers falls back to the starting scale: one clip at weight 0.25 with
        // timeScale 0.2 and a start of 1 gives 0.05 + 0.75 = 0.8.
        Time.timeScale = blendedTimeScale + m_OldTimeScale * (1f - totalWeight);
    }

    public override void OnGraphStop(Playable playable)
    {
        Time.timeScale = m_OldTimeScale;
    }
}
