using UnityEngine;

/// <summary>
/// Settings screen, opened over the home menu or the pause menu. Each row is a GUIList stepped by
/// its own buttons; closing saves every row and tells the opener through "OnCloseSetting".
/// </summary>
public class UISettings : UIBase
{
    public GUIList[] lists;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIManager.SharedInstance.PushNewUI(this);
    }

    /// <summary>
    /// The menu that opened the settings is still open, so the cursor stays shown.
    /// </summary>
    protected override void OnDisable()
    {
        if (UIManager.SharedInstance != null)
        {
            UIManager.SharedInstance.PopUI();
        }
    }

    public void CloseSetting()
    {
        for (int i = 0; i < lists.Length; i++)
        {
            lists[i].Save();
        }
        SCSaveData.SharedInstance.Save();

        gameObject.SetActive(false);
        NotificationCenter.SharedInstance.PostNotification(this, NotificationConstant.EVENT_CLOSE_SETTING);
    }
}
