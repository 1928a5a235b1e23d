/*
 * Sets camera shake strength with a slider. The saved value is loaded on enable, defaulting to 1.
 * Each step of 0.2, and each slider change, is written to the static
 * CameraShakeEffect.ShakeVolume. It is saved only in Save.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIListShake : GUIList
{
    public Slider slider;

    void OnEnable()
    {
        float volume = SCSaveData.SharedInstance.GetFloat(SCSaveData.SHAKE_VOLUME, 1);
        slider.value = volume;
    }

    public override void Save()
    {
        SCSaveData.SharedInstance.SetFloat(SCSaveData.SHAKE_VOLUME, slider.value);
    }

    public override void PreviousItem()
    {
        slider.value -= 0.2f;
        UpdateVolume();
    }

    public override void NextItem()
    {
        slider.value += 0.2f;
        UpdateVolume();
    }

    void UpdateVolume()
    {
        CameraShakeEffect.ShakeVolume = slider.value;
    }

    public void OnVolumeChange()
    {
        UpdateVolume();
    }
}
