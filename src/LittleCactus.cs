/*
 * Fires a sector of bullets toward each attack target and sinks out of sight instead of dying.
 * Setup unregisters it from the game controller. Dead disables its colliders and behaviour tree
 * and loops "idle_hide", while Reborn reverses each of these steps and restores full HP.
 */
using UnityEngine;

public class LittleCactus : CreatureController {

    public BulletSetSector bulletSet;

    public override void Setup()
    {
        base.Setup();

        bulletSet.Init(UniqueID);

        // hide
        GameController.SharedInstance.UnregisterCreature(UniqueID);
    }

    public override void Attack(Vector3 targetPos)
    {
        base.Attack(targetPos);

        Vector2 direction = targetPos - transform.position;        
        
        bulletSet.Emit(direction);
    }

    public override bool Dead()
    {
        // The base Dead is not called; a second call returns false without replaying the
        // animations.
        if (isDead)
            return false;

        isDead = true;

        var colliders = creature.GetComponents<Collider2D>();
        foreach (var col in colliders)
        {
            col.enabled = false;
        }
        if (this.behavior != null)
        {
            this.behavior.enabled = false;
        }

        creature.spine.state.TimeScale = 1f;
        creature.spine.state.SetAnimation(0, "dead", false);
        // The hide loop is queued after "dead", so the cactus stays hidden until Reborn is called.
        creature.spine.state.AddAnimation(0, "idle_hide", true, 0f);
        return true;
    }

    public void Reborn()
    {
        creature.spine.state.SetAnimation(0, "appear", false);
        creature.spine.state.AddAnimation(0, "idle", true, 0f);
        if (this.behavior != null)
        {
            this.behavior.enabled = true;
        }

        var colliders = creature.GetComponents<Collider2D>();
        foreach (var col in colliders)
        {
            col.enabled = true;
        }

        isDead = false;
        // HP is refilled to its maximum so the reborn cactus starts fresh.
        creature.HP = creature.HPMax;
    }
}
