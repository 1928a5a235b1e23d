/*
 * Shows a chat icon when highlighted while not talking. Interacting hides the icon and shows a
 * random line from conversationList. Losing the highlight closes the chat panel and allows the
 * icon again.
 */
using UnityEngine;

public class NPC : InteractiveObject
{
    [I2.Loc.TermsPopup]
    public string[] conversationList;
    protected override GameObject HighlightGO
    {
        // Returning null makes the base Start skip the outline entirely.
        get { return null; }
    }

    bool isTalking = false;
    public override void OnHighlighted(int playerIndex)
    {
        if (!isTalking) {
            PanelUIManager.SharedInstance.ShowChatIcon(gameObject, playerIndex, InfoPanelPos);
        }


    }
    public override void OnCancelHighlight()
    {
        PanelUIManager.SharedInstance.CloseChatPanel();
        isTalking = false;
    }
    public override void Interaction(PlayerController target)
    {
        base.Interaction(target);

        isTalking = true;
        // The index runs from 0 to Length-1. An empty list gives 0, and the array lookup then
        // throws.
        int randomIndex = Random.Range(0, conversationList.Length);

        PanelUIManager.SharedInstance.CloseChatIcon(target.playerIndex);
        PanelUIManager.SharedInstance.ShowChatPanel(conversationList[randomIndex], InfoPanelPos);
    }

    public void ShowChat(string term)
    {
        PanelUIManager.SharedInstance.ShowChatPanel(term, InfoPanelPos);
    }
}
