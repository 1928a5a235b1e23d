using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using Rewired;

public class PanelStory : MonoBehaviour
{
    public RectTransform panel;

    public Localize localizeText;

    public void ShowText(string term)
    {
        localizeText.SetTerm(term);
    }

    void Update()
    {
        // Any key, any controller button or a stick newly tilted above 0.3 closes the story panel,
        // so a stick already held when it opens does not.
        if(Input.anyKeyDown || ReInput.controllers.GetAnyButtonDown())
        {
            gameObject.SetActive(false);
        }

        IList<Player> players = ReInput.players.Players;
        for (int i = 0; i < players.Count; i++)
        {
            Player player = ReInput.players.GetPlayer(i);
            if(player.GetAxis2D("UIVertical", "UIHorizontal").magnitude > 0.3f && player.GetAxis2DPrev("UIVertical", "UIHorizontal").magnitude <= 0.3f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        panel.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // This tween has no SetUpdate(true), so it runs on scaled time and will not play while
        // timeScale is 0.
        panel.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
    }
}
