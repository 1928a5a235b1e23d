/*
 * Switches a mouse-following bone on and off and, while it is on, moves it each physics step to
 * the mouse's world position through the main camera.
 */
using UnityEngine;
using Rewired;

public class CursorMouse : MonoBehaviour {

    public Vector3 mouseOffset;
    public GameObject mouseBoneOverride; // 滑鼠遊標上的骨架（判斷滑鼠碰撞或指向用）
    private bool isEnable;
    public bool IsEnableOveriride
    {
        // Enabling also shifts this object to mouseOffset, and disabling returns it to its
        // parent's origin.
        set
        {
            isEnable = value;
            mouseBoneOverride.SetActive(isEnable);
            if (isEnable)
            {
                transform.localPosition = mouseOffset;
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }
        }
    }
    // Use this for initialization
    void Start () {
        IsEnableOveriride = false;
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        if (!isEnable)
        {
            return;
        }
        // 把滑鼠螢幕座標轉換為遊戲世界座標
        mouseBoneOverride.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

}
