/*
 * Sets the interaction hint letter from the player's last-used controller. A joystick shows "X", a
 * custom controller leaves the text as is, and any other type shows "E". With no active controller
 * it only logs.
 */
using UnityEngine;
using Rewired;

public class PlatformInteractionUI : MonoBehaviour
{
    public TextMesh buttonTip;

    public void SetCustomUI(int playerIndex)
    {
        Player player = ReInput.players.GetPlayer(playerIndex);
        Controller activeController = player.controllers.GetLastActiveController();
        if( activeController == null)
        {
            Debug.Log("ActionTipManager:Player do not have active controller.");
            return;
        }
        switch (activeController.type)
        {
            case ControllerType.Joystick:
                buttonTip.text = "X";
                break;
            case ControllerType.Custom:
                break;
            default:
                buttonTip.text = "E";
                break;
        }
    }
	
}
