using UnityEngine;

public class AutoParticle : MonoBehaviour
{
	public bool IsWaitingAllFinish;
			
	new ParticleSystem particleSystem;
	float timer;
	float duration;
	
	/// <summary>
	/// The duration is computed once, so changes made to the particle systems later are ignored.
	/// </summary>
	void Start ()
	{
		particleSystem			=	GetComponentInChildren<ParticleSystem>();
		
		duration				=	ParticleSystemLength (transform);
	}
	
	void OnEnable()
	{
		// Resetting the timer on enable lets pooled reuse start the countdown afresh.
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
			if (particleSystem != null && particleSystem.IsAlive () == false)
            {
				OnFinish ();
			}
		}
	}
	
	float ParticleSystemLength(Transform transform)
	{
		ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>();
		float leight = 0;

		foreach(ParticleSystem element in particles)
		{
		 	if(element.emission.enabled)
			{
		 		// Any looping, emitting system returns -1, which makes timer > duration true on
		 		// the first frame.
		 		if(element.main.loop)	return -1.0f;

				// Example: start delay 0.5 and duration 2 give 0.5 + 2 = 2.5 s.
				var length = element.main.startDelayMultiplier + Mathf.Max(element.main.duration, element.main.startDelayMultiplier);
				leight = Mathf.Max(length, leight);
			}
		}
		
		return leight;
	}
	
	protected virtual void OnFinish()
	{
		timer	=	0;
	}
}
