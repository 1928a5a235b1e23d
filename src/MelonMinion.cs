/*
 * A suicide creature that fires its bullet emitter right after its base self-destruction.
 */
using UnityEngine;

public class MelonMinion : SuicideCreature {
    public BulletEmitter bulletSet;

    public override void Setup()
    {
        base.Setup();

        bulletSet.Init(creature.uniqueID);
    }

    public override void DestroySelf()
    {
        base.DestroySelf();

        if (bulletSet != null)
        {
            bulletSet.Emit();
        }
    }
}
