/*
 * Interaction runs the base handling, then opens the note panel with the selected localized story
 * term, placed one unit above this object.
 */
using UnityEngine;

public class AdventureNote : InteractiveObject
{
    [I2.Loc.TermsPopup("")]
    public string story;		//PopUp에서 보여질 스토리 내용

    public override void Interaction(PlayerController target)
    {
        base.Interaction(target);
        // The panel is anchored one unit above the object's position rather than at the object
        // itself.
        Vector3 position = transform.position + new Vector3(0, 1, 0);
        PanelUIManager.SharedInstance.ShowNotePanel(story, position);
    }
}
