/*
 * Plays the basement timelines in order. On Awake it resumes a paused game, stops the music and
 * plays the intro, and a coroutine starts the holding timeline once the intro's duration has
 * passed. StartSelection replaces that wait with the turn timeline, followed by the selection
 * timeline. PickupFinished stops every timeline and any pending wait.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Playables;

public class BasementScene : MonoBehaviour
{
	public PlayableDirector intro;
	public PlayableDirector holding;
	public PlayableDirector turnTo;
	public PlayableDirector selection;

	public Transform selectionCamera;

	void Awake()
	{
		if(GameController.SharedInstance.IsPausingGame == true)
		{
			GameController.SharedInstance.ResumeGame();
		}

		BGMManager.SharedInstance.StopBGM();

		intro.Play();
		StartCoroutine(WaitForTimelineToFinish());
	}

	void Start()
	{
		// Moves the shared controller's object to the selection camera point.
		GameController.SharedInstance.transform.position	=	selectionCamera.position;
	}

	IEnumerator WaitForTimelineToFinish()
	{
		yield return new WaitForSeconds((float)intro.duration);
		
		holding.Play();
	}

	void StartSelection()
	{
		// Cancels a pending holding start so it cannot play over the turn.
		StopAllCoroutines();

		turnTo.Play();
		StartCoroutine(WaitForTurnToFinish());
	}

	IEnumerator WaitForTurnToFinish()
	{
		yield return new WaitForSeconds((float)turnTo.duration);
		
		selection.Play();
	}

	public void PickupFinished()
	{
		StopAllCoroutines();

		intro.Stop();
		holding.Stop();
		turnTo.Stop();
		selection.Stop();
	}
}
