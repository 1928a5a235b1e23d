/*
 * Holds a lazily created, scene-persistent UI manager that keeps a stack of open UI screens and
 * reports whether the platform should hide the exit button. Screens push and pop themselves, and
 * IsUIExist tells whether any screen is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    static UIManager instance;

    private Stack<UIBase> uiStack;
    private static bool applicationIsQuitting = false;

    public static UIManager SharedInstance
    {
        get
        {
            // Once the manager has been destroyed, the static flag stays set and every later
            // access returns null instead of creating a new manager.
            if (applicationIsQuitting)
            {
                return null;
            }

            if(instance == null)
            {
                var go = new GameObject("UIManager");
                // DontDestroyOnLoad keeps the manager and its stack alive across scene loads.
                DontDestroyOnLoad(go);

                instance = go.AddComponent<UIManager>();
				instance.Init();
			}

            return instance;
        }
    }

	private void OnDestroy()
	{
		applicationIsQuitting = true;
	}

	private void Init()
	{
        uiStack = new Stack<UIBase>();
	}

    public void PushNewUI(UIBase ui)
    {
        uiStack.Push(ui);
    }

    public void PopUI()
    {
        // Calls must pair with PushNewUI; popping an empty Stack throws InvalidOperationException.
        uiStack.Pop();
    }

    public bool IsUIExist()
    {
        return uiStack.Count > 0;
    }

	public bool IsHideExitButton()
	{
        // Returns true for the four listed platforms and false for all others.
        if (Application.platform == RuntimePlatform.PS4 
            || Application.platform == RuntimePlatform.Switch
            || Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}

		return false;
	}
}
