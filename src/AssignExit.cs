/*
 * When the player enters, loads the assigned level, passing this exit's side type.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AssignExit : ExitObject
{
    public LevelType assignLevel;

    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();
        GameController.SharedInstance.LoadLevel(assignLevel, type);
    }
}
