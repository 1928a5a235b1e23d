/*
 * Adds one step to the base exit: it shows modeUI after the player enters.
 */
using UnityEngine;

public class TutorialExit : ExitObject
{

    public Transform modeUI;

    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();

        modeUI.gameObject.SetActive(true);
    }
}
