/*
 * Sets Unity's global time scale to the given value, so 0 stops scaled time and 1 is normal speed.
 */
using UnityEngine;

public class ChangeTimeScale : MonoBehaviour {
	public void TimeScale(float value) {
		Time.timeScale = value;
	}
}
