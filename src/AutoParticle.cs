/*
 * Detects when a child particle effect has finished and calls the overridable OnFinish hook. Start
 * caches the first child ParticleSystem and the longest total length of its emitting systems.
 * OnEnable zeroes the timer, so a reused object starts counting again. Update finishes either when
 * the timer passes that length or, by default, when the cached system is no longer alive.
 */
using UnityEngine;

public class AutoParticle : MonoBehaviour
{
	public bool IsWaitingAllFinish;
			
	new ParticleSystem particleSystem;
	float timer;
	float duration;
	
	void Start ()
	{
		particleSystem			=	GetComponentInChildren<ParticleSystem>();
		
		duration				=	ParticleSystemLength (transform);
	}
	
	void OnEnable()
	{
		timer		=	0f;
	}

	void Update ()
	{
		timer	+=	Time.deltaTime;
		
		if (IsWaitingAllFinish == true) {
			
			if (timer > duration) {
				OnFinish ();
			}
		} else {
			// Only the first ParticleSystem found is checked, and if none is found this mode never
			// finishes.
			if (particleSystem != null && particleSystem.IsAlive () == false)
            {
				OnFinish ();
			}
		}
	}
	
	float ParticleSystemLength(Transform transform)
	{
		ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>();
		float maxLength = 0;

		foreach(ParticleSystem element in particles)
		{
		 	// Systems with emission disabled do not count toward the length.
		 	if(element.emission.enabled)
			{
		 		// Any emitting looping system ends the scan and makes the whole result -1.
		 		if(element.main.loop)	return -1.0f;

				// The last particle is emitted at the end of the duration and lives its lifetime, e.g.
				// start delay 0.5, duration 2 and lifetime 1 give 0.5 + 2 + 1 = 3.5 s.
				var length = element.main.startDelayMultiplier + element.main.duration + element.main.startLifetimeMultiplier;
				maxLength = Mathf.Max(length, maxLength);
			}
		}
		
		return maxLength;
	}
	
	protected virtual void OnFinish()
	{
		timer	=	0;
	}
}
