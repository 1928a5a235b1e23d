/*
 * Difficulty popup that pauses the game while open. Enabling it pops the panel in with a bounce,
 * stops time and shows the cursor, and disabling it resumes time. Choosing a difficulty marks the
 * tutorial as done and returns to the basement. A gamepad push with nothing selected gives focus
 * to the first button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using Rewired;

public class ModeSelection : UIBase
{

    public RectTransform panel;

    public GameObject firstButton;

    protected override void OnEnable()
    {
        base.OnEnable();

        panel.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // SetUpdate(true) runs the tween on unscaled time; without it the next line's timeScale of
        // 0 would freeze the bounce.
        panel.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
        Time.timeScale = 0;

        CursorManager.SharedInstance.IsShowCursor = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Time.timeScale = 1;
    }

    public void SelectDifficulty(int mode)
    {
        // With this flag set, SplashScene loads Basement instead of Tutorial on later starts.
        SCSaveData.SharedInstance.SetBool(SCSaveData.TUTORIAL_PLAYED, true);
        GameController.SharedInstance.DifficultyLevel = mode;
        GameController.SharedInstance.BackToBasement();
    }

    void Update()
    {
        IList<Player> players = ReInput.players.Players;
        bool buttonDown = false;
        for (int i = 0; i < players.Count; i++)
        {
            Player player = ReInput.players.GetPlayer(i);
            if(Mathf.Abs(player.GetAxis("UIVertical")) > 0.5f)
            {
                buttonDown = true;
            }
        }
        // Acts only when nothing is selected, so the current selection is not overridden; vertical
        // input beyond 0.5 from any player counts.
        if(buttonDown && EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(firstButton);
        }
    }

}
