/*
 * Moves the creature to a target with a DOTween move, then deactivates it and runs a callback; on
 * death it stops that move and deactivates at once.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class SuicideCreature : CreatureController
{
    public virtual void Suicide(Vector3 targetPos, float duration, Action callback)
    {
        transform.DOMove(targetPos, duration).OnComplete(() =>
        {
            DestroySelf();
            callback();
        });
    }

    public override bool Dead()
    {
        if (!base.Dead())
        {
            return false;
        }
        // Killing the move without completing it keeps OnComplete, and so the callback, from
        // running after death.
        DOTween.Kill(transform);
        DestroySelf();
        return true;
    }

    public virtual void DestroySelf()
    {
        gameObject.SetActive(false);
    }
}
