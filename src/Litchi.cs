/*
 * Switches to a broken-shield set of idle and run animations once HP drops below a third of its
 * maximum. The break happens only once. While the "broken_shield" animation plays, the behaviour
 * tree is disabled, and afterwards the tree receives "isBroken". One break particle is pooled in
 * Setup and is positioned when the skeleton raises "shield_break".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

public class Litchi : CreatureController
{
	public GameObject breakParticle;

    public override void Setup()
    {

        base.Setup();
        isBroken = false;


        creature.spine.state.Event += OnSpineEvent;

        PoolManager.SharedInstance.CreateEntity(breakParticle, 1);
    }

    private void OnSpineEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name == "shield_break")
        {
            var particle = PoolManager.SharedInstance.GetEntity(breakParticle);
            particle.transform.position = creature.center.position;
        }
    }

    bool isBroken;
    public override void Idle(string animationName = "idle")
    {
        // The requested animation name is ignored here, and the name is chosen from isBroken
        // alone.
        if(isBroken)
        {
            base.Idle("broken_shield_idle");
        }
        else
        {
            base.Idle("idle");
        }
    }

    public override void Run(Vector2 endPos, System.Action callback, string aniName = "run")
    {
        if(isBroken)
        {
            base.Run(endPos, callback, "broken_shield_run");
        }
        else
        {
            base.Run(endPos, callback, "run");

        }
    }

    protected override void Hurt(DamageInfo damageInfo)
    {
        base.Hurt(damageInfo);
        // With HPMax 30 the threshold is 10, so the first hit that leaves HP at 9 breaks the
        // shield.
        if(!isDead && !isBroken && creature.HP < creature.HPMax / 3f) 
        {
            isBroken = true;
            StartCoroutine(BreakShield());
        }
    }

    IEnumerator BreakShield()
    {
        Idle("idle");

        Spine.TrackEntry entry = creature.spine.state.SetAnimation(0, "broken_shield", false);
        // Disabling the tree keeps it from overriding the break animation until its duration has
        // passed.
        this.behavior.enabled = false;

        yield return new WaitForSeconds(entry.Animation.Duration);

        this.behavior.enabled = true;
        behavior.SetVariableValue("isBroken", isBroken);
    }
}
