/*
 * Flashes a white image and fades it out. Blink sets it fully opaque, then the coroutine lowers
 * alpha by 0.05 twenty times, reaching 0. Each wait lasts at least one frame, so the fade takes
 * about twenty frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenBlink : MonoBehaviour
{
    public Image blinkImage;
    public void Blink()
    {
        blinkImage.color = new Color(1, 1, 1, 1);
        StartCoroutine(Blinking());
    }

    IEnumerator Blinking()
    {
        for (int i = 0; i < 20; i++)
        {
            Color currentColor = blinkImage.color;
            currentColor -= new Color(0, 0, 0, 0.05f);
            blinkImage.color = currentColor;
            yield return new WaitForSeconds(0.005f);
        }
    }
}
