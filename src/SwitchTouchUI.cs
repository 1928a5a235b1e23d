/*
 * Hides the assigned ui object once, when this component starts.
 */
using UnityEngine;

public class SwitchTouchUI : MonoBehaviour
{
    public GameObject ui;
    void Start()
    {
        ui.SetActive(false);
    }
}
