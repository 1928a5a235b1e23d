/*
 * Lazily created singleton that controls system cursor visibility, keeping it hidden on PS4 and
 * Switch.
 */
using UnityEngine;

public class CursorManager {
    private static CursorManager instance;

    //單例
    public static CursorManager SharedInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new CursorManager();
                // Init hides the cursor at first access on those platforms.
                instance.Init();
            }
            return instance;
        }
    }

    public bool IsShowCursor
    {
        // Write-only: on PS4 and Switch any assigned value becomes hidden, elsewhere it is applied
        // as given.
        set
        {
            if (IsCursorHidePlatform())
            {
                Cursor.visible = false;
            }
            else
            {
                Cursor.visible = value;
            }
        }
    }


    void Init()
    {
        if (IsCursorHidePlatform())
        {
            Cursor.visible = false;
        }
    }

    bool IsCursorHidePlatform()
    {
        if (Application.platform == RuntimePlatform.PS4 ||
            Application.platform == RuntimePlatform.Switch)
        {
            return true;
        }
        return false;
    }
}
