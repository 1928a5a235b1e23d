/*
 * A breakable mushroom that grows through stages when hit and only breaks at its last stage. Each
 * hit below stage 3 plays a squash-and-stretch tween and shows the next stage's object. A hit at
 * stage 3 breaks it and resets it to stage 0, and ten seconds later it regrows to stage 1.
 * isGrowing blocks hits while a tween or the regrow wait is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BombMushroom : BreakableObject
{
    public GameObject[] bombPeriod;
    public AudioClip recoverySound;

    private int period;
    private bool isGrowing;

    private void Start()
    {
        period = 1;
        ActivePeriod(1);
        isGrowing = false;
    }
    
    public override void Damage(DamageInfo damageInfo)
    {
        if (isGrowing)
        {
            return;
        }

        if (period < 3)
        {
            GrowUp();
        }
        else
        {
            Breaking(damageInfo.force);
        }
    }

    public override void Breaking(Vector2 force)
    {
        HandleInteraction(force);
        StartCoroutine(Recovery());
    }

    private IEnumerator Recovery()
    {
        period = 0;
        ActivePeriod(0);
        isGrowing = true;

        yield return new WaitForSeconds(10);
        
        isGrowing = false;
        SFXManager.SharedInstance.PlaySound(recoverySound);
        GrowUp();
    }

    private void GrowUp()
    {
        period++;
        isGrowing = true;
        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(0.8f, 0.08f));
        seq.AppendCallback(() => { ActivePeriod(period); });
        seq.Append(transform.DOScale(1.2f, 0.08f));
        seq.Append(transform.DOScale(1f, 0.08f));
        seq.AppendCallback(() => { isGrowing = false; });
        seq.Play();
    }

    private void ActivePeriod(int index)
    {
        for (int i = 0; i < bombPeriod.Length; i++)
        {
            bombPeriod[i].SetActive(false);
        }

        // Indexes above 3 are clamped to the fourth object, so bombPeriod needs at least four
        // entries.
        bombPeriod[index <= 3 ? index : 3].SetActive(true);
    }
}
