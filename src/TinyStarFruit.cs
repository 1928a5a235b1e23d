/*
 * Suicide enemy that adds an explosion after the base self-destruction.
 */
using UnityEngine;

public class TinyStarFruit : SuicideCreature {

    public ExplosionCreater explosion;

    public override void DestroySelf()
    {
        base.DestroySelf();

        explosion.Create(0);
    }
}
