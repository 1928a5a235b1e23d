/*
 * Base for menu panels that shows the cursor while enabled and hides it when disabled; overrides
 * must call the base methods to keep this.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        //Show Cursor if UI on
        CursorManager.SharedInstance.IsShowCursor = true;
    }

    protected virtual void OnDisable()
    {
        if (CursorManager.SharedInstance != null)
        {
            CursorManager.SharedInstance.IsShowCursor = false;
        }
    }
}
