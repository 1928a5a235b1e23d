using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

/// <summary>
/// Two-player join screen: each player presses submit to take the next join slot. When both slots
/// are taken the team of two goes to character selection; "Menu" or Cancel closes the screen.
/// </summary>
public class UIMultiPlayer : MonoBehaviour
{
    public event Action OnCancleMultiplayer;

    public UIDeviceJoin[] deviceJoin;
    public CharacterSelector selector;
    public Animator menuAnimator;

    private List<Player> joinedPlayers = new List<Player>();
    private int enableFrame;

    private void OnEnable()
    {
        joinedPlayers = new List<Player>();
        // The submit press that opened this screen must not count as a join.
        enableFrame = Time.frameCount;
    }

    private void Update()
    {
        if (Time.frameCount == enableFrame)
            return;

        var players = ReInput.players.Players;
        for (int i = 0; i < players.Count; i++)
        {
            var player = ReInput.players.GetPlayer(i);
            if (player.GetButtonDown("Menu"))
            {
                Cancel();
                return;
            }

            if (player.GetButtonDown("UISubmit") && !joinedPlayers.Contains(player) && joinedPlayers.Count < deviceJoin.Length)
            {
                Controller controller = player.controllers.GetLastActiveController();
                bool isKeyboard = controller != null
                    && (controller.type == ControllerType.Keyboard || controller.type == ControllerType.Mouse);
                deviceJoin[joinedPlayers.Count].Ready(isKeyboard);
                joinedPlayers.Add(player);
            }
        }

        if (joinedPlayers.Count == deviceJoin.Length)
        {
            StartMultiMode();
        }
    }

    /// <summary>
    /// Same steps as UIHomeMenu.StartSingleMode, with the joined players in join order.
    /// </summary>
    void StartMultiMode()
    {
        GameController.SharedInstance.teamSize = 2;

        selector.SetInputList(joinedPlayers);

        if (menuAnimator != null)
        {
            menuAnimator.SetTrigger("MenuOut");
        }

        SendMessageUpwards("StartSelection");

        gameObject.SetActive(false);
    }

    public void Cancel()
    {
        gameObject.SetActive(false);

        if (OnCancleMultiplayer != null)
        {
            OnCancleMultiplayer();
        }
    }
}
