/*
 * Damageable prop with hit points: Damage lowers HP, shows low-health effects below lowHP, and
 * once HP reaches zero Breaking runs HandleInteraction and destroys the object. HandleInteraction
 * plays the particle and sound, then runs every DropGenerator and RemainGenerator and the first
 * child IEntityCreater; subclasses such as Cage extend Breaking.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour, IDamageable {
    public float HP;
    public float lowHP;

    public GameObject lowHPParticle;
    public GameObject breakParticle;
    public SoundMod breakSound;

    protected bool isBreak;

    public virtual void Awake() {
        // One break particle is pooled up front so the break effect can be taken from the pool.
        PoolManager.SharedInstance.CreateEntity(breakParticle, 1);
    }

    public virtual void Damage(DamageInfo damageInfo) {
        HP -= damageInfo.damage;

        // isBreak keeps a second hit in the same frame from breaking again, since Destroy only
        // takes effect at frame end.
        if (HP <= 0f && !isBreak) {
            // die
            Breaking(damageInfo.force);
        } else if (lowHP > 0f && HP < lowHP) {
            // Reached only when lowHP is positive and HP dropped below it; the Animator and
            // particle are switched on at each such hit.
            Animator anim = GetComponent<Animator>();
            if (anim != null) {
                anim.enabled = true;
            }
            if (lowHPParticle != null) {
                lowHPParticle.SetActive(true);
            }
        }
    }

    public virtual void Breaking(Vector2 force) {
        isBreak = true;
        HandleInteraction(force);
        Destroy(gameObject);
    }

    protected void HandleInteraction(Vector2 force) {

        if (breakParticle != null) {
            GameObject explosion = PoolManager.SharedInstance.GetEntity(breakParticle);
            explosion.transform.position = transform.position;
        }

        if (breakSound != null) {
            breakSound.Play();
        }

        // Drop generators get the break force; remain generators get this object's rotation and
        // world scale.
        DropGenerator[] drops = GetComponents<DropGenerator>();
        foreach (DropGenerator drop in drops) {
            drop.Generate(force);
        }

        RemainGenerator[] remains = GetComponents<RemainGenerator>();
        foreach (RemainGenerator remain in remains) {
            remain.Generate(transform.localRotation, transform.lossyScale);
        }

        // Passing true also finds creators on inactive children; only the first one found is run.
        IEntityCreater creator = GetComponentInChildren<IEntityCreater>(true);
        if (creator != null) {
            creator.Create();
        }
    }
}
