/*
 * A player-side companion tied to a HostController. SetMaster subscribes to the master's
 * DestroyHost event, and when it fires the pet unsubscribes and destroys itself. OnDestroy removes
 * the subscription if the pet goes first. On death the pet spawns its pooled death particle and
 * deactivates instead of being destroyed.
 */
using UnityEngine;

public class PetController : CreatureController
{
    public HostController master;

    public virtual void SetMaster(HostController player)
    {
        master = player;

        master.DestroyHost += OnDestroyMaster;
    }

    public override void Setup()
    {
        base.Setup();

        IsPlayer = true;           
    }

    void OnDestroy()
    {
        if (master != null)
        {
            master.DestroyHost -= OnDestroyMaster;
        }
    }

    void OnDestroyMaster()
    {
        // Unsubscribes before clearing master, so OnDestroy then finds master null and does not
        // unsubscribe again.
        master.DestroyHost -= OnDestroyMaster;

        master = null;

        Destroy(this.gameObject);
    }

    public override bool Dead()
    {
        if (!base.Dead())
            return false;

        // dead mechine
        if(creature.deadParticle != null)
        {
            var particle = PoolManager.SharedInstance.GetEntity(creature.deadParticle);
            particle.transform.position = transform.position;
        }

        this.gameObject.SetActive(false);

        return true;
    }
}
