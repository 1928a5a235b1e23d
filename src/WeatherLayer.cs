/*
 * Weather variant that, if it has a profile, sets it on the main camera's CinemachinePostFX at
 * Start. Start runs only on active objects, so within a WeatherGroup only the chosen layer does
 * this.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Cinemachine.PostFX;

public class WeatherLayer : MonoBehaviour
{
	public PostProcessingProfile profile;
	
	[SerializeField]	public float spawnRate = 50f;	//	value of spawn

	void Start()
	{
		if(profile != null)
		{
			var postFX = UnityEngine.Camera.main.GetComponent<CinemachinePostFX>();
			postFX.m_Profile = profile;
		}
	}
}
