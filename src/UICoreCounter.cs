/*
 * Shows a core count with an animation and hides itself 1.5 seconds after the last update.
 */
using UnityEngine;
using TMPro;

public class UICoreCounter : MonoBehaviour
{
    public TextMeshProUGUI coreCount;
	public Animator counterAnimator;

    private float timer;
    private float dispearTime = 1.5f;

    // Update is called once per frame
    void Update ()
    {
	    timer += Time.deltaTime;
        if (timer > dispearTime)
        {
            gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Resets the hide timer; it does not activate the object itself.
    /// </summary>
    public void ShowCoreCount(int value)
    {
        coreCount.text = value.ToString();
        timer = 0;
		counterAnimator.SetTrigger("GetCoin");
    }
}
