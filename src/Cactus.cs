/*
 * Drives a cactus boss from its Spine animation events. These events open and close break windows
 * on the two fists, drop the steelyard triggers and revive a minion, throw the steelyards out,
 * regrow the fists, and open or close the body damage window. Body damage needs that window plus
 * the weak flag, which Update raises once both fists are broken. Index 0 of the fist, steelyard
 * and sand arrays is the left side and index 1 the right.
 */
using UnityEngine;
using Spine;
using System.Collections;
using BehaviorDesigner.Runtime;

public class Cactus : BossController {
    /// <summary>
    /// True as soon as any trigger object is active in the hierarchy; false for an empty array.
    /// </summary>
    public bool IsSteelyardExist()
    {
        bool isExist = false;
        for (int i = 0; i < steelyardTriggers.Length; ++i)
        {
            if (steelyardTriggers[i].gameObject.activeInHierarchy)
            {
                isExist = true;
                break;
            }
        }
        return isExist;
    }

    public bool IsAttackBlocked()
    {
        // One dropped steelyard on either side is enough to block.
        if(steelyards[0].isDropDown || steelyards[1].isDropDown)
        {
            return true;
        }
        return false;
    }

    public void FistBroken()
    {
        // Subtracts only while more than 25 remains, so a broken fist never kills: 30 HP goes to
        // 5, but 25 HP stays 25.
        if (creature.HP > 25)
        {
            creature.HP -= 25;
        }
    }

    public bool IsSteelyardSetup(bool isLeft)
    {
        if (isLeft)
        {
            return steelyards[0].isDropDown;
        }
        return steelyards[1].isDropDown;
    }

    public bool IsPlayerInSands(bool isLeft)
    {
        if (isLeft)
        {
            return sands[0].isPlayerIn;
        }
        return sands[1].isPlayerIn;
    }

    public CactusFist[] fists;
    public GameObject bodyDamage;
    public BossSteelyard[] steelyards;
    public BossSteelyardTrigger[] steelyardTriggers;
    public CactusSands[] sands;
    public LittleCactus[] cactusMinion;
    public GameObject dustStorm;
    public Transform[] spawnPosition;
    public Transform shadow;
    private bool isDamageValid = false;

    /// <summary>
    /// Always reports stuck, unlike the base boss.
    /// </summary>
    public override bool IsStuck { get { return true; } }
    public override void Setup()
    {
        base.Setup();
        //攻擊
        creature.spine.state.Event += OnSpineEvent;
        // Each fixed minion is tied to this boss so it dies along with it.
        for(int i = 0; i < cactusMinion.Length; ++i)
        {
            BossMinion followBoss = cactusMinion[i].gameObject.AddComponent<BossMinion>();
            followBoss.SetBoss(this);
        }
    }

    public override void Active()
    {
        base.Active();
        // Stores the activation time in the tree's dustCD variable.
        behavior.SetVariableValue("dustCD", Time.time);
    }

    private void Update()
    {
        // Sets the flag directly, so the EnterWeakStatus steps (stopping coroutines, hiding
        // bodyDamage) do not run here.
        if(fists[0].isBroken && fists[1].isBroken && !isWeak)
        {
            isWeak = true;
        }
    }

    public void SummonDustStorm()
    {
        dustStorm.SetActive(true);
        StartCoroutine(DelaySummon());
    }

    IEnumerator DelaySummon()
    {
        yield return new WaitForSeconds(0.5f);
        // The integer Range excludes its maximum, so with two spawn points side is 0 or 1.
        int side = Random.Range(0, spawnPosition.Length);
        GameObject spawnObject = EnemySpawn.CreateEnemy(EnemyType.DragonFruit, spawnPosition[side].position);
        spawnObject.transform.position = spawnPosition[side].position;
        // The summoned enemy dies with the boss; a second later its tree gets the Alert event.
        BossMinion bossMinion = spawnObject.AddComponent<BossMinion>();
        bossMinion.SetBoss(this);
        yield return new WaitForSeconds(1f);
        spawnObject.GetComponent<BehaviorTree>().SendEvent("Alert");
    }

    private void OnSpineEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "fist_L_break_enable")
        {
            EnableFistBreak(true, true);
        }
        else if (e.Data.Name == "fist_L_break_disable")
        {
            EnableFistBreak(true, false);
        }
        else if(e.Data.Name == "fist_R_break_enable")
        {
            EnableFistBreak(false, true);
        }
        else if (e.Data.Name == "fist_R_break_disable")
        {
            EnableFistBreak(false, false);
        }
        else if(e.Data.Name == "drop_tings")
        {
            KnockAndDrop();
        }
        else if(e.Data.Name == "steel_hit_out")
        {
            HitOutSteelyard();
        }
        else if(e.Data.Name == "thorn_born")
        {
            fists[0].FistReborn();
            fists[1].FistReborn();
        }
        else if(e.Data.Name == "sound_hit_the_ground")
        {
            ShakeCamera.ShakeRandom(this, 0.3f, 1, 10, 90);
        }
        else if(e.Data.Name == "enable_weak")
        {
            isDamageValid = true;
        }
        else if(e.Data.Name == "disable_weak")
        {
            isDamageValid = false;
        }
    }

    private void KnockAndDrop()
    {
        int i = 0;
        for (i = 0; i < steelyardTriggers.Length; ++i)
        {
            steelyardTriggers[i].DropTrigger();
        }

        // The returned value indexes the two minions, so one of them is picked at even weights and
        // revived only if it is dead.
        int r = GlobalFunction.Choose(new float[] { 50, 50 });
        if (cactusMinion[r].isDead)
        {
            cactusMinion[r].Reborn();
        }
    }

    private void HitOutSteelyard()
    {
        steelyards[0].ThrowAway(true);
        steelyards[1].ThrowAway(false);
    }
    private void EnableFistBreak(bool isLeft, bool value)
    {
        if(isLeft)
        {
            fists[0].isWeak = value;
        }
        else
        {
            fists[1].isWeak = value;
        }
    }

    public override void EnterWeakStatus()
    {
        base.EnterWeakStatus();
        bodyDamage.SetActive(false);
    }

    public override void ExitWeakStatus()
    {
        base.ExitWeakStatus();
        bodyDamage.SetActive(true);
    }

    public override void Damage(DamageInfo damageInfo)
    {
        // isDamageValid is toggled by the enable_weak and disable_weak events, and the base then
        // also requires isWeak.
        if (isDamageValid)
        {
            base.Damage(damageInfo);
        }
    }

    public override bool Dead()
    {
        // Swaps to the thornless skin and resets to the setup pose so its attachments show. This
        // runs before the base check, whether or not the boss actually dies.
        creature.spine.skeleton.SetSkin("without_thorn");
        creature.spine.skeleton.SetToSetupPose();
        shadow.gameObject.SetActive(false);
        return base.Dead();
    }
}
