/*
 * Builds the list of screen resolutions the options menu steps through, and marks which one is
 * shown. OnEnable copies the platform's resolution list, dedupes and filters it, then finds the
 * entry that matches the saved width and height. PreviousItem and NextItem move index within the
 * list and apply the chosen size at once. Save stores the shown size, which SplashScene applies at
 * the next start.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIListResolution : GUIList
{
    /// <summary>
    /// Filtered copy of Screen.resolutions that index points into; it is rebuilt each time the
    /// component is enabled.
    /// </summary>
    List<Resolution> resolutions;

    void OnEnable()
    {
        resolutions = new List<Resolution>();
        Resolution[] raw = Screen.resolutions;

        // Each entry is compared only with the one just before it. For example, 1280x720@60
        // followed by 1280x720@75 leaves only the 75 entry, but a later 1280x720@60 is added again
        // as a second item.
        Resolution current = raw[0];
        resolutions.Add(current);
        for (int i = 1; i < raw.Length; i++)
        {
            if (raw[i].width == current.width && raw[i].height == current.height && raw[i].refreshRate > current.refreshRate)
            {
                resolutions.Remove(current);
            }
            resolutions.Add(raw[i]);
            current = raw[i];
        }

        //remove resolutions that are too small
        for(int i = resolutions.Count - 1; i >= 0; i--)
        {
            Resolution r = resolutions[i];
            if (r.width < 800)
            {
                // Walking from the end lets RemoveAt drop an entry without shifting the entries
                // still to be checked.
                resolutions.RemoveAt(i);
            }
        }

        int w = SCSaveData.SharedInstance.GetInt(SCSaveData.SCREEN_WIDTH);
        int h = SCSaveData.SharedInstance.GetInt(SCSaveData.SCREEN_HEIGHT);

        // If no entry matches the saved width and height, index becomes -1. The label then shows,
        // and Save keeps, the current screen resolution.
        index = 0;
        bool foundTargetRes = false;
        // The first entry with the saved width and height wins, whatever its refresh rate.
        for(int i = 0; i < resolutions.Count; i++)
        {
            Resolution r = resolutions[i];
            if(r.width == w && r.height == h)
            {
                index = i;
                foundTargetRes = true;
                break;
            }
        }
        if(foundTargetRes)
        {
            Resolution r = resolutions[index];
            SetListText(r);
        }
        else
        {
            index = -1;
            SetListText(Screen.currentResolution);
        }

    }

    /// <summary>
    /// This saves the resolution shown: the list entry at index, or the current one while index is -1.
    /// </summary>
    public override void Save()
    {
        Resolution r = index < 0 ? Screen.currentResolution : resolutions[index];
        SCSaveData.SharedInstance.SetInt(SCSaveData.SCREEN_WIDTH, r.width);
        SCSaveData.SharedInstance.SetInt(SCSaveData.SCREEN_HEIGHT, r.height);
    }

    public override void PreviousItem()
    {
        // From -1 (no match), PreviousItem clamps to 0, and NextItem also lands on 0, so either
        // key selects the first entry.
        index -= 1;
        if(index < 0)
        {
            index = 0;
        }
        SetResolution(resolutions[index]);
    }

    public override void NextItem()
    {
        index += 1;
        if(index > resolutions.Count - 1)
        {
            index = resolutions.Count - 1;
        }
        SetResolution(resolutions[index]);
    }

    void SetResolution(Resolution targetRes)
    {
        // Fullscreen comes from the saved flag, default 1, which GUIListScreenMode writes on every
        // change, so changing size keeps the chosen mode.
        bool targetFullscreen = SCSaveData.SharedInstance.GetInt(SCSaveData.SCREEN_FULL, 1) == 1;
        Screen.SetResolution(targetRes.width, targetRes.height, targetFullscreen);
        SetListText(targetRes);
    }

    void SetListText(Resolution targetRes)
    {
        // Gives labels such as "1920 X 1080".
        listText.text = targetRes.width + " X " + targetRes.height;
    }

}
