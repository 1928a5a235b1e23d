/*
 * Speech bubble that types out text and then hides itself. ShowMessage clears the label and types
 * the text over one second while playing the chat sound. Once typing finishes, Update counts three
 * seconds and deactivates the object.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class PanelChat : MonoBehaviour
{
    public Text msg;
    Tweener tweener;
    bool isChatOver;
    float timer;
    public void ShowPanel(string term)
    {
        ShowMessage(LocalizationManager.GetTranslation(term));
    }

    public void ShowMessage(string newText)
    {
        // Resetting the timer gives each new message its full three seconds.
        timer = 0;
        gameObject.SetActive(true);
        isChatOver = false;
        msg.text = string.Empty;
        if(tweener != null)
        {
            // Kill does not fire OnComplete, so the old tween cannot mark the new message as
            // finished early.
            tweener.Kill();
        }
        tweener = msg.DOText(newText, 1).OnComplete(() => {
            isChatOver = true;
            tweener = null;
        });

        SFXManager.SharedInstance.PlayGlobalSound("chat");
    }

    void Update()
    {
        if(!isChatOver)
        {
            return;
        }
        timer += Time.deltaTime;
        if(timer>3)
        {
            gameObject.SetActive(false);
        }
    }
}
