/*
 * Fires its damage emitter whenever the skeleton raises an "attack" event, after tagging the
 * emitter with this creature's ID.
 */
using UnityEngine;

public class LemonBoy : CreatureController
{
    public DamageEmitter emitter;

    public override void Setup()
    {
        base.Setup();

        creature.spine.state.Event += HandleEvent;
        emitter.Init(creature.uniqueID);
    }

    private void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack")
        {
            emitter.Emit();
        }
    }
}
