/*
 * Runs the home menu. Single mode assigns the mouse and keyboard to the player who pressed submit
 * and passes that player to the character selector. The multiplayer and settings options disable
 * the menu buttons, which are enabled again when multiplayer is cancelled or the settings close
 * notification arrives. Update gives gamepad focus to the first button when a player pushes
 * vertically and nothing is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

public class UIHomeMenu : UIBase
{
    public Button[] buttons;
	public Animator animator;
    public UIMultiPlayer multiplayerUI;
	public CharacterSelector selector;

    private void Awake()
    {
        if (UIManager.SharedInstance.IsHideExitButton())
        {
            // On some platforms the last button is hidden, so that button must stay last in the
            // array.
            buttons[buttons.Length - 1].gameObject.SetActive(false);
        }

		ClearKeyboardPlayer();
    }

	protected override void OnEnable()
    {
		base.OnEnable();

        // The handlers are subscribed in OnEnable and removed in OnDisable, so a disabled menu
        // ignores these events.
        multiplayerUI.OnCancleMultiplayer += OnCancleMultiplayer;

        NotificationCenter.SharedInstance.AddObserver(this, "OnCloseSetting");
    }

    protected override void OnDisable()
    {
        multiplayerUI.OnCancleMultiplayer -= OnCancleMultiplayer;
        // The notification center is checked because it may already be gone when the menu is
        // disabled.
        if(NotificationCenter.SharedInstance != null)
        {
            NotificationCenter.SharedInstance.RemoveObserver(this, "OnCloseSetting");
        }
    }

    private void OnCancleMultiplayer()
    {
        EnableAllButtons();
    }

    private void OnCloseSetting(NotificationCenter.Notification notification)
    {
        EnableAllButtons();
    }

    public void StartSingleMode()
    {
        GameController.SharedInstance.teamSize = 1;

        var players = ReInput.players.Players;
        // The first player whose submit went down this frame is chosen; if none, player 0 is used.
        int chosenIndex = 0;
		for (int i = 0; i < players.Count; i++)
		{
			var player = ReInput.players.GetPlayer(i);
			if (player.GetButtonDown("UISubmit"))
			{
                chosenIndex = i;
                break;
			}
        }

        var selectedPlayer = ReInput.players.GetPlayer(chosenIndex);
		// Mouse and keyboard are given to the chosen player after ClearKeyboardPlayer removed them
		// from the others.
		selectedPlayer.controllers.hasMouse = true;
		selectedPlayer.controllers.hasKeyboard = true;
		List<Player> selectedPlayerList = new List<Player>{ selectedPlayer };

		selector.SetInputList(selectedPlayerList);

		animator.SetTrigger("MenuOut");

		// Calls StartSelection on this object and its ancestors.
		SendMessageUpwards("StartSelection");

		DisableAllButtons();
    }

    public void ShowMultiPlayerMenu()
    {
		ClearKeyboardPlayer();
        multiplayerUI.gameObject.SetActive(true);

        DisableAllButtons();
    }

	public void ShowSetting()
	{
		DisableAllButtons();
        GameController.SharedInstance.settingMenu.SetActive(true);
	}

    public void ExitGame()
    {
        GameController.SharedInstance.ExitGame();
    }

    private void Update()
    {
        // Check input to move select UI auto.

        var players = ReInput.players.Players;

        bool haveAxis = false;
		for (int i = 0; i < players.Count; i++)
		{
			var player = ReInput.players.GetPlayer(i);
            if (Mathf.Abs(player.GetAxis("UIVertical")) > 0.5)
            {
                haveAxis = true;
            }
        }

		if (haveAxis && EventSystem.current.currentSelectedGameObject == null)
        {
			EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
        }
    }

	private void EnableAllButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = true;
        }
    }

    private void DisableAllButtons()
    {
        // Selection is cleared first so no disabled button keeps focus.
        EventSystem.current.SetSelectedGameObject(null);

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }
    }

    private void ClearKeyboardPlayer()
    {
		var players = ReInput.players.Players;
        // Takes mouse and keyboard from every player except the last in the list.
        for (int i = 0; i < players.Count - 1; i++)
        {
            var player = ReInput.players.GetPlayer(i);
            player.controllers.hasMouse = false;
            player.controllers.hasKeyboard = false;
        }
    }
}
