/*
 * Enemy that fires on each attack event of its Spine animation, turning to face the target and
 * emitting along the vector from itself to the target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class Cantaloupe : CreatureController {

    public BulletEmitter emitter;
    public override void Setup()
    {
        base.Setup();
        emitter.Init(UniqueID);
        creature.spine.state.Event += OnSpineEvent;
    }

    private void OnSpineEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name == "attack")
        {
            Vector3 shootPos = target.position - transform.position;
            FlipX(shootPos);
            emitter.Emit(shootPos);
        }
    }
}
