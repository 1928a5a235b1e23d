/*
 * Shows the intro term in a note panel half a unit above the info-panel position when interacted
 * with.
 */
using UnityEngine;

public class Diary : InteractiveObject
{
    [I2.Loc.TermsPopup]
    public string intro;

    public override void Interaction(PlayerController target) {
        base.Interaction(target);

        PanelUIManager.SharedInstance.ShowNotePanel(intro, InfoPanelPos + new Vector3(0, 0.5f, 0));
    }
}
