using UnityEngine;

/// <summary>
/// Manual of the weapons and enemies met so far: an entry is unlocked once its flag is saved, e.g.
/// manual_pistol. OnShowManualItem picks the page by its MANUAL_ITEM_* key.
/// </summary>
public class UIManual : UIBase
{
    public string category = NotificationConstant.MANUAL_ITEM_RANGED;

    public static bool IsUnlocked(string key)
    {
        return SCSaveData.SharedInstance.GetInt("manual_" + key) == 1;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        NotificationCenter.SharedInstance.AddObserver(this, NotificationConstant.EVENT_SHOW_MANUAL_ITEM);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (NotificationCenter.SharedInstance != null)
            NotificationCenter.SharedInstance.RemoveObserver(this, NotificationConstant.EVENT_SHOW_MANUAL_ITEM);
    }

    void OnShowManualItem(NotificationCenter.Notification notification)
    {
        if (notification.data == null)
            return;
        foreach (string key in new[] { NotificationConstant.MANUAL_ITEM_RANGED, NotificationConstant.MANUAL_ITEM_MELEE, NotificationConstant.MANUAL_ITEM_ENEMY })
        {
            if (notification.data.ContainsKey(key))
                category = key;
        }
    }
}
