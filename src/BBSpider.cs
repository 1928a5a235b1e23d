/*
 * Drives a spider boss from its Spine animation events, with each named event triggering one
 * action: dropping an egg, jumping at the target, firing a net with a bullet ring, or starting a
 * poison rain. Setup must run first, because it subscribes to the events, ties the bullet emitter
 * to the boss's ID and prewarms the pool with one poison drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class BBSpider : BossController
{
    public GameObject egg;
    public BulletSetAround emitter;
    public GameObject net;
    public GameObject poison;
    
    public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += OnEvent;

        emitter.Init(UniqueID);

        // Only one drop is prewarmed; GetEntity clones another whenever every pooled drop is still
        // active, so the eight-drop rain keeps working.
        PoolManager.SharedInstance.CreateEntity(poison, 1);
    }

    private void OnEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "drop_the_netegg")
        {
            SpawnEgg();
        }
        else if (e.Data.Name == "jump")
        {
            // The destination is the target's position at the moment of the event; the tween does
            // not follow the target afterwards.
            body2D.DOMove(target.position, 0.9f).SetEase(Ease.OutCubic);
        }
        else if (e.Data.Name == "attack")
        {
            BulletAttack();
        }
        else if (e.Data.Name == "posion_rain_pop")
        {
            StartCoroutine(PoisonRain());
        }
    }

    public override void FlipX(Vector2 direction)
    {
        return;
    }

    private void SpawnEgg()
    {
        GameObject egg = Instantiate(this.egg);
        egg.transform.position = creature.center.position;
        egg.GetComponent<SpiderEgg>().SetBoss(this);
    }

    private void BulletAttack()
    {
        GameObject net = Instantiate(this.net);
        net.transform.position = transform.position;
        emitter.Emit();
    }

    private IEnumerator PoisonRain()
    {
        for (int i = 0; i < 8; i++)
        {
            // Each drop lands within 2 units on each axis of where the target is at that moment,
            // one drop per second over eight seconds.
            Vector3 pos = target.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
            GameObject poisonDrop = PoolManager.SharedInstance.GetEntity(poison);
            poisonDrop.GetComponent<SpiderPoison>().Fall(UniqueID, pos);
            yield return new WaitForSeconds(1);
        }
    }
}
