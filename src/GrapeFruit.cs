/*
 * Creature that shoots when its Spine animation raises an "attack" event, turning toward the
 * target and firing at it, with shots owned by its own ID.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class GrapeFruit : CreatureController
{
    public BulletEmitter emitter;    
    
    public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += OnSpineEvent;

        emitter.Init(UniqueID);
    }

    void OnSpineEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack")
        {
            Vector3 direction = target.position - emitter.transform.position;
            FlipX(direction);
            emitter.Emit(direction);
        }
    }
}
