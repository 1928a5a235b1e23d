/*
 * Sets the tutorial up for a single player when the scene wakes: it creates character 0 for input
 * player 0 at the origin and starts the game.
 */
using UnityEngine;

public class TutorialScene : MonoBehaviour
{
    void Awake()
    {
        GameController.SharedInstance.teamSize = 1;
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
        GameObject obj = GameController.SharedInstance.CreatePlayer(0, 0, player);
        // The player gets keyboard and mouse after being created.
        player.controllers.hasKeyboard = true;
        player.controllers.hasMouse = true;
        obj.transform.position = Vector3.zero;

        GameController.SharedInstance.StartGame();
    }
}
