/*
 * Particle timer variant that, when the effect finishes, resets the timer and then deactivates its
 * own game object.
 */
using UnityEngine;

public class AutoHideParticle : AutoParticle
{
	protected override void OnFinish ()
	{
		base.OnFinish ();
		
		gameObject.SetActive(false);
	}
}
