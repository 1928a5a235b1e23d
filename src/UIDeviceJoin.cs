/*
 * Switches a join slot between waiting and ready, and shows only the icon for the device that
 * joined.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class UIDeviceJoin : MonoBehaviour
{
    public Image wait;
    public Image ready;
    public Image keyboard;
    public Image joystick;

	/// <summary>
	/// Each enable resets the slot to waiting, with both device icons visible.
	/// </summary>
	private void OnEnable()
	{
        wait.gameObject.SetActive(true);
        ready.gameObject.SetActive(false);
        keyboard.gameObject.SetActive(true);
        joystick.gameObject.SetActive(true);
	}

	public void Ready(bool isKeyborad = false)
    {
        wait.gameObject.SetActive(false);
        ready.gameObject.SetActive(true);

        // Only the icon that matches the joining device stays visible.
        if (isKeyborad)
        {
            keyboard.gameObject.SetActive(true);
            joystick.gameObject.SetActive(false);
        }
        else
        {
            keyboard.gameObject.SetActive(false);
            joystick.gameObject.SetActive(true);
        }
    }
}
