/*
 * Hooks an attack to the creature's Spine animation: whenever the animation fires its "attack_pon"
 * event, the damage emitter emits once.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class Avocado: CreatureController
{
    public DamageEmitter emitter;

    public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += HandleEvent;
        // Emitted damage is tagged with this creature's ID.
        emitter.Init(creature.uniqueID);
    }
    
    private void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack_pon")
        {
            emitter.Emit();
        }
    }
}
