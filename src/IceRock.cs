/*
 * A breakable ice rock that shakes on each non-lethal hit and, at zero HP, shatters into an ice
 * cube with a pooled particle. After breaking, it hides the rock and disables its colliders for
 * recoveryTime seconds. It then scales back up over one second before restoring its colliders and
 * full HP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class IceRock : MonoBehaviour, IDamageable
{
    public GameObject rock;
    public GameObject icecube;
    public GameObject breakParticle;
    public float HP = 20;
    public float recoveryTime = 20;
    protected bool isBreak;
    public SoundMod breakSound;
    private float HPMAX;
    Collider2D[] colliders;

    private void Start()
    {
        // The HP set in the inspector is stored as the value to refill to after recovery.
        HPMAX = HP;
        colliders = GetComponents<Collider2D>();
        PoolManager.SharedInstance.CreateEntity(breakParticle, 1);
    }

    private void OnEnable()
    {
        rock.transform.localPosition = Vector3.zero;
    }

    public virtual void Damage(DamageInfo damageInfo)
    {
        HP -= damageInfo.damage;

        // isBreak prevents a second break while the rock is recovering. For example, starting at
        // HP 20, a 12-damage hit leaves 8 and shakes, and a second one leaves -4 and breaks.
        if (HP <= 0 && !isBreak)
        {
            Breaking(damageInfo.force);
        }
        else
        {
            rock.transform.DOShakePosition(0.1f, new Vector3(0.3f, 0.2f), 10, 90);
        }
    }

    public virtual void Breaking(Vector2 force)
    {
        isBreak = true;
        if (breakSound != null)
            breakSound.Play();

        var particle = PoolManager.SharedInstance.GetEntity(breakParticle);
        particle.transform.position = transform.position;

        var breakObject = Instantiate(icecube);
        breakObject.transform.position = transform.position;
        StartCoroutine(Recovery());
    }

    private IEnumerator Recovery()
    {
        {
            rock.SetActive(false);
            // Regrowth starts from a tenth of the rock's size, so the later scale tween grows it
            // back.
            rock.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        }
        for (int i = 0; i < colliders.Length; i++) colliders[i].enabled = false;
        
        yield return new WaitForSeconds(recoveryTime);
        
        {
            rock.SetActive(true);
            rock.transform.DOScale(Vector3.one, 1f);
        }
        
        yield return new WaitForSeconds(1f);

        // The colliders return only after the one-second regrow tween has finished.
        for (int i = 0; i < colliders.Length; i++) colliders[i].enabled = true;
        HP = HPMAX;
        isBreak = false;
    }
}
