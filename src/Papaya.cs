using UnityEngine;

public class Papaya : CreatureController
{
    public BulletEmitter emitter;

	public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += State_Event;
        emitter.Init(UniqueID);
    }

    private void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name == "shoot")
        {
            // target must be set when the "shoot" event fires.
            emitter.Emit(target.position - transform.position);
        }
    }
}
