/*
 * Plays the ending when a player touches this object. It starts a cutscene, shows a localized
 * message one paragraph at a time above the object, spawns a completion particle, fades the screen
 * to the texture in OnGUI, and then turns on the UI object. The cutscene ends when this object is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class LastWord : MonoBehaviour
{

    public GameObject gameCompleteParticle;
    public Texture2D fadeOutTexture;
    public GameObject UI;
    [TermsPopup("")]
    public string term;
    bool isFading;
    Vector3 pos;

    /// <summary>
    /// In seconds; alpha rises from 0 to 1 over this time.
    /// </summary>
    float fadeDuration = 0.3f;
    int drawDepth = -1000;
    float alpha = 1f;

    private void Start()
    {
        // Messages appear one unit above this object.
        pos = transform.position + new Vector3(0f, 1f, 0f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        PlayerController playerController = collision.GetComponentInChildren<PlayerController>();
        // Trigger colliders are ignored, so only the player's solid collider starts the ending.
        if (playerController == null || collision.isTrigger)
        {
            return;
        }
        GameController.SharedInstance.EnterCutscene();
        playerController.Idle("idle");

        string msg = I2.Loc.LocalizationManager.GetTranslation(term);
        StartCoroutine(End(msg));
    }

    IEnumerator End(string msg)
    {
        // Paragraphs are split on blank lines, and each stays on screen for 4 seconds.
        string[] lines = msg.Split(new string[] { "\n\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i++)
        {
            PanelUIManager.SharedInstance.ShowLastWord(lines[i], pos);
            yield return new WaitForSeconds(4f);
        }
        GameObject part = Instantiate(gameCompleteParticle);
        part.transform.position = transform.position;

        yield return new WaitForSeconds(4f);

        alpha = 0;
        isFading = true;
        // Alpha grows by frame time each frame; at 60 fps it reaches 1 after about 18 frames.
        while (alpha < 1)
        {
            yield return null;
            alpha += Time.deltaTime / fadeDuration;
        }
        alpha = 1;
        yield return new WaitForSeconds(0.1f);
        // OnGUI stops drawing once the flag clears, so the overlay disappears as the UI appears.
        isFading = false;

        UI.SetActive(true);
    }

    private void OnDestroy()
    {
        // The check covers the case where the game controller has already been destroyed, for
        // example on scene unload.
        if (GameController.SharedInstance != null)
        {
            GameController.SharedInstance.ExitCutscene();
        }
    }

    void OnGUI()
    {
        if (!isFading) return;
        Color c = GUI.color;
        GUI.color = new Color(c.r, GUI.color.g, GUI.color.b, alpha);
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fadeOutTexture);
    }
}
