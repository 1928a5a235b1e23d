/*
 * When a player enters, runs the base handling, then loads the named scene through the
 * controller's SceneTransition component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TargetSceneExit : ExitObject
{
	public string sceneName;

    public override void OnPlayerEnter()
	{
		base.OnPlayerEnter();

		GameController.SharedInstance.GetComponent<SceneTransition>().LoadScene(sceneName);
	}
}
