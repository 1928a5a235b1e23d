/*
 * Particle trail that snaps to a target, starts playing and then copies the target's position
 * every frame. HideTrail stops emitting but keeps following.
 */
using UnityEngine;

public class FollowTrail : MonoBehaviour
{
	Transform target;

	public void SetTarget(Transform target)
	{
		this.target		=	target;
		transform.position	=	target.position;

		var particle	=	GetComponent<ParticleSystem>();
		particle.Play();
	}

	public void HideTrail()
	{
		var particle	=	GetComponent<ParticleSystem>();
		particle.Stop();
	}

	void Update()
	{
		if(target == null)	return;

		transform.position	=	target.position;
	}
}
