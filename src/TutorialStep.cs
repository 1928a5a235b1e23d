/*
 * Shows a tip while a non-trigger collider is inside this trigger area; the first exit hides it.
 */
using UnityEngine;

public class TutorialStep : MonoBehaviour
{
    public Transform tipUI;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Other trigger volumes are ignored, so only solid colliders toggle the tip.
        if (collision.isTrigger)
        {
            return;
        }

        tipUI.gameObject.SetActive(true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.isTrigger)
        {
            return;
        }

        tipUI.gameObject.SetActive(false);
    }
}
