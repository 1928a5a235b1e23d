/*
 * Keeps the sound-effects level in a slider. It loads the saved value on enable and steps it by 10
 * on previous or next. Each change goes to the mixer's SFXVolume parameter, but it is written to
 * save data only when Save runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GUIListSFX : GUIList
{
    public Slider slider;
    public AudioMixer mixer;

    void OnEnable()
    {
        float volume = SCSaveData.SharedInstance.GetFloat(SCSaveData.SFX_VOLUME);
        slider.value = volume;
    }

    public override void Save()
    {
        SCSaveData.SharedInstance.SetFloat(SCSaveData.SFX_VOLUME, slider.value);
    }

    public override void PreviousItem()
    {
        // Slider clamps its value to its own min and max, so repeated steps stop at the ends.
        slider.value -= 10f;
        UpdateVolume();
    }

    public override void NextItem()
    {
        slider.value += 10f;
        UpdateVolume();
    }

    void UpdateVolume()
    {
        mixer.SetFloat("SFXVolume", slider.value);
    }

    public void OnVolumeChange()
    {
        UpdateVolume();
    }
}
