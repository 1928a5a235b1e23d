using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown by GameController.PauseGame. Its buttons are disabled while the settings are open and
/// re-enabled when they close.
/// </summary>
public class UIPauseMenu : UIBase
{
    public Button[] buttons;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIManager.SharedInstance.PushNewUI(this);
        NotificationCenter.SharedInstance.AddObserver(this, NotificationConstant.EVENT_CLOSE_SETTING);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (UIManager.SharedInstance != null)
        {
            UIManager.SharedInstance.PopUI();
        }
        if (NotificationCenter.SharedInstance != null)
        {
            NotificationCenter.SharedInstance.RemoveObserver(this, NotificationConstant.EVENT_CLOSE_SETTING);
        }
    }

    public void ResumeGame()
    {
        GameController.SharedInstance.ResumeGame();
    }

    public void ShowSetting()
    {
        SetButtonsInteractable(false);
        GameController.SharedInstance.settingMenu.SetActive(true);
    }

    /// <summary>
    /// Time runs again before the first room loads.
    /// </summary>
    public void RestartGame()
    {
        GameController.SharedInstance.ResumeGame();
        GameController.SharedInstance.RestartGame(LevelType.Forest);
    }

    /// <summary>
    /// BasementScene resumes the game when it loads.
    /// </summary>
    public void BackToBasement()
    {
        GameController.SharedInstance.BackToBasement();
    }

    private void OnCloseSetting(NotificationCenter.Notification notification)
    {
        SetButtonsInteractable(true);
    }

    private void SetButtonsInteractable(bool value)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = value;
        }
    }
}
