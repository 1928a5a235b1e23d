/*
 * Enemy driven by Spine animation events: landing creates an area attack, jump tweens the body to
 * the target over 0.5 s with an easing curve, and two events open and close the only window in
 * which it takes damage. It also summons minions of one type, counting live ones through
 * SummonDeadCallback components that lower the count when a minion is disabled.
 */
using UnityEngine;
using Spine;
using DG.Tweening;

public class Pomelo : CreatureController, ISummonControl {

    public ExplosionCreater aoe;
    public EnemyType summonList;
    public GameObject summonSmoke;

    private int summonCount = 0;
    public int summonMAX = 3;

    private bool isWeak = false;

    public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += OnSpineEvent;
        isWeak = false;

        // Pre-creates one pooled smoke instance for Summon.
        PoolManager.SharedInstance.CreateEntity(summonSmoke, 1);
    }

    private void OnSpineEvent (TrackEntry trackEntry, Spine.Event e) {
        if (e.Data.Name == "landing_aoe") {
            LandingAOE();
        } else if (e.Data.Name == "jump") {
            body2D.DOMove(target.position, 0.5f)
                    .SetEase(Ease.OutCubic);
        } else if (e.Data.Name == "hited_enable") {
            isWeak = true;
        } else if (e.Data.Name == "hited_disable") {
            isWeak = false;
        }
    }

    /// <summary>
    /// Hits outside the hited_enable to hited_disable window are ignored.
    /// </summary>
    public override void Damage(DamageInfo damageInfo)
    {
        if(isWeak) {
            base.Damage(damageInfo);
        }
    }

    void LandingAOE()
    {
        aoe.Create (0);
    }
    
    public bool IsSummonMAX()
    {
        return summonCount >= summonMAX;
    }
    public void Summon()
    {
        // TransformVector applies rotation and scale, so the spawn point follows facing, 0.5 local
        // units along x.
        Vector3 pos = transform.position + transform.TransformVector (new Vector3 (0.5f, 0f, 0f));
        GameObject minion = EnemySpawn.CreateEnemy (summonList, pos);
        if (minion != null) {
            minion.transform.position = pos;

            SummonDeadCallback callback = minion.AddComponent<SummonDeadCallback> ();
            callback.SetTarget (this);
            // The count rises only when a minion was actually created; Summon itself does not
            // check summonMAX.
            summonCount++;

            if(summonSmoke != null) {
                GameObject smoke = PoolManager.SharedInstance.GetEntity(summonSmoke);
                smoke.transform.position = pos;
            }
        }
    }

    public void SummonDeadCallback()
    {
        summonCount--;
    }
}
