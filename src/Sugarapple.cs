/*
 * Enemy that creates its explosion, tagged with its UniqueID, whenever its explosion Spine event
 * fires.
 */
using UnityEngine;
using Spine;

public class Sugarapple : CreatureController {

	public ExplosionCreater explosion;

    public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += OnSpineEvent;
    }

    private void OnSpineEvent (TrackEntry trackEntry, Spine.Event e) {
        if (e.Data.Name == "explosion") {
            explosion.Create(UniqueID);
        }
    }
}
