/*
 * Animates a float property on this object's material. Enabling resets the clock and applies
 * startValue, then each frame interpolates toward endValue between startTime and endTime seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ControlSlider : MonoBehaviour
{
    public string key;
    public float endTime = 1;
    public float startTime;
    public float startValue = 1;
    public float endValue;
    private Renderer render;
    private float timer;

    private void Awake()
    {
        render = GetComponent<Renderer>();
    }
    void OnEnable()
    {
        timer = 0;
        render.material.SetFloat(key, startValue);
    }
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > startTime && timer < endTime)
        {
            // Maps the window to 0..1; with startTime 0 and endTime 1, timer 0.25 gives t 0.25.
            float t = (timer - startTime) / (endTime - startTime);

            float value = Mathf.Lerp(startValue, endValue, t);
            render.material.SetFloat(key, value);
        }
    }

}
