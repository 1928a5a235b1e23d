using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// Blends the fade clips' colours into the bound Image by weight; the uncovered weight keeps the
/// colour the Image had when the track started.
/// </summary>
public class ScreenFaderMixerBehaviour : PlayableBehaviour
{
    Color m_DefaultColor;
    Image m_TrackBinding;
    bool m_FirstFrameHappened;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        m_TrackBinding = playerData as Image;
        if (m_TrackBinding == null)
            return;

        if (!m_FirstFrameHappened)
        {
            m_DefaultColor = m_TrackBinding.color;
            m_FirstFrameHappened = true;
        }

        int inputCount = playable.GetInputCount();

        Color blendedColor = Color.clear;
        float totalWeight = 0f;

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<ScreenFaderBehaviour> inputPlayable = (ScriptPlayable<ScreenFaderBehaviour>)playable.GetInput(i);
            ScreenFaderBehaviour input = inputPlayable.GetBehaviour();

            blendedColor += input.color * inputWeight;
            totalWeight += inputWeight;
        }

        m_TrackBinding.color = blendedColor + m_DefaultColor * (1f - totalWeight);
    }

    /// <summary>
    /// The Image gets its own colour back when the timeline is stopped or destroyed.
    /// </summary>
    public override void OnPlayableDestroy(Playable playable)
    {
        m_FirstFrameHappened = false;

        if (m_TrackBinding == null)
            return;

        m_TrackBinding.color = m_DefaultColor;
    }
}
