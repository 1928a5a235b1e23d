/*
 * Toggles between fullscreen and windowed mode. The mode is held as 1 or 0 and loaded from save
 * data, defaulting to 1. Previous forces windowed and Next forces fullscreen. SetMode applies the
 * mode to the screen, swaps the localized label term and saves straight away.
 */
using UnityEngine;
using I2.Loc;

public class GUIListScreenMode : GUIList
{
    [TermsPopup]
    public string onTerm;

    [TermsPopup]
    public string offTerm;

    /// <summary>
    /// 1 means fullscreen; any other value is applied and labelled as windowed.
    /// </summary>
    int fullscreen;

    void OnEnable()
    {
        fullscreen = SCSaveData.SharedInstance.GetInt(SCSaveData.SCREEN_FULL, 1);
        SetMode();
    }

    public override void Save()
    {
        SCSaveData.SharedInstance.SetInt(SCSaveData.SCREEN_FULL, fullscreen);
    }

    public override void PreviousItem()
    {
        fullscreen = 0;
        SetMode();
    }

    public override void NextItem()
    {
        fullscreen = 1;
        SetMode();
    }

    public void SetMode()
    {
        Screen.fullScreen = (fullscreen == 1);
        if(fullscreen == 1)
        {
            listText.GetComponent<Localize>().Term = onTerm;
        }
        else
        {
            listText.GetComponent<Localize>().Term = offTerm;
        }
        // Saving here means the choice persists even if Save is never called.
        Save();
    }

}
