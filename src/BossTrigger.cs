/*
 * Starts the boss timeline when a non-trigger collider enters this trigger. The start camera is
 * first placed where the main camera is, and the entering player is set idle. After
 * delaySetupPlayer seconds, every other live player is set idle and moved to outPos, which is
 * given in this object's local space.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;

public class BossTrigger : MonoBehaviour
{
	public TimelinePlaybackManager timelineManager;
	public CinemachineVirtualCamera startCamera;

	public Vector3 outPos;

	public float delaySetupPlayer = 2f;

	void OnTriggerEnter2D(Collider2D collision)
	{
		// Other trigger colliders are ignored.
		if(collision.isTrigger == true)	return;

		//	execute once only.
		startCamera.transform.position	=	GameController.SharedInstance.mainCamera.transform.position;
		timelineManager.StartTimeline();

		var player	=	collision.GetComponentInChildren<PlayerController>();
		player.Idle("idle");

		StartCoroutine(SetupPlayer(player));

		GetComponent<Collider2D>().enabled	=	false;
	}

	IEnumerator SetupPlayer(PlayerController toucher)
	{
		yield return new WaitForSeconds(delaySetupPlayer);

		var players		=	GameController.SharedInstance.GetLivePlayer();
		foreach(var controller in players)
		{
			// The player who touched the trigger keeps its place.
			if(controller == toucher)	continue;

			controller.Idle("idle");
			controller.CreatureObject.transform.position	=	transform.TransformPoint(outPos);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.TransformPoint(outPos), 0.1f);
	}
}
