using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// World-space message: shows the translated term and hides itself showTime seconds later. Showing
/// again restarts the countdown.
/// </summary>
public class PanelMessage : MonoBehaviour
{
    public Text msg;
    public float showTime = 3f;
    float timer;

    public void ShowPanel(string term)
    {
        gameObject.SetActive(true);
        msg.text = LocalizationManager.GetTranslation(term);
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > showTime)
        {
            gameObject.SetActive(false);
        }
    }
}
