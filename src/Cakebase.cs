/*
 * Runs a three-stage cake boss whose Level picks the idle and run animations (1F, 2F, UFO). Spine
 * events fire round-robin ground bullets, a candle-missile volley, UFO shots and a strawberry
 * drop. The vacuum cleaner, switched by StartSuperSaw and EndSuperSaw, puts the boss into weak
 * status. A hit in stage 2 while weak with HP under 100 plays the break animation and moves the
 * boss to stage 3.
 */
using BehaviorDesigner.Runtime;
using System.Collections;
using UnityEngine;

public class Cakebase : BossController {
    public BulletEmitter[] emitter1F;
    private int emitterStep = 0; 
    public BulletEmitter ufoEmitter;
    public GameObject vaccumCleaner;
    public GameObject candleMissilePrefab;
    //階段
    public int Level = 1;

    private void Awake()
    {
        // Prewarms the pool with six candle missiles before any volley needs them.
        PoolManager.SharedInstance.CreateEntity(candleMissilePrefab, 6);
    }

    public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += OnEvent;
        for(int i = 0; i < emitter1F.Length; ++i)
        {
            // Emitters get this boss's UniqueID as the owner of their bullets.
            emitter1F[i].Init(UniqueID);
        }
        ufoEmitter.Init(UniqueID);
    }

    private void OnEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if(e.Data.Name == "1F_bullet_shoot")
        {
            BaseBulletShoot();
        }
        else if(e.Data.Name == "candlemissile_attack_enable")
        {
            StartCoroutine(CandleMissileAttack());
        }
        else if(e.Data.Name == "UFO_SHOOT")
        {
            UFOShoot();
        }
        else if(e.Data.name == "2F_break")
        {
            DropStrawberry();
        }
    }

    /// <summary>
    /// Left empty, so the cake is never mirrored toward its direction.
    /// </summary>
    public override void FlipX(Vector2 direction)
    {
        
    }

    public override void Idle(string animationName = "idle")
    {
        // The requested name is ignored, and a Level other than 1 to 3 plays nothing.
        switch(Level)
        {
            case 1:
                base.Idle("1F_idle");
                break;
            case 2:
                base.Idle("2F_idle");
                break;
            case 3:
                base.Idle("UFO_idle");
                break;
        }
    }

    public override void Run(Vector2 endPos, System.Action callback, string aniName = "run")
    {
        switch(Level)
        {
            case 1:
                base.Run(endPos, callback, "1F_idle");
                break;
            case 2:
                base.Run(endPos, callback, "2F_idle");
                break;
            case 3:
                base.Run(endPos, callback, "UFO_run");
                break;
        }
    }

    public override void Damage(DamageInfo damageInfo)
    {
        // The HP test uses the value before this hit lands. StopAllCoroutines also cancels a
        // running candle volley or an earlier break, so repeated hits restart CakeBreak; the hit
        // itself still goes through.
        if(Level == 2 && creature.HP < 100 && isWeak)
        {
            StopAllCoroutines();
            StartCoroutine(CakeBreak());
        }
        base.Damage(damageInfo);
    }

    public void StartSuperSaw()
    {
        vaccumCleaner.SetActive(true);
    }

    public void EndSuperSaw()
    {
        vaccumCleaner.SetActive(false);
    }

    private void BaseBulletShoot()
    {
        emitter1F[emitterStep].Emit();
        // Cycles through the emitters in turn: with three, shots go 0, 1, 2, 0.
        if (++emitterStep > emitter1F.Length - 1)
        {
            emitterStep = 0;
        }
    }

    private void UFOShoot()
    {
        // The integer Range gives offsets from -5 to 4 around the target.
        Vector3 shootPos = target.position + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5));
        Vector3 direction = (shootPos - transform.position).normalized;
        ufoEmitter.Emit(direction);
    }

    private IEnumerator CandleMissileAttack()
    {
        for(int i = 0; i < 8; ++i)
        {
            // Each of the eight missiles aims within 2 units of where the target is at that
            // moment, one per second.
            Vector3 pos = target.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0);
            GameObject candle = PoolManager.SharedInstance.GetEntity(candleMissilePrefab);
            candle.GetComponent<CandleMissile>().Fire(UniqueID, pos);
            yield return new WaitForSeconds(1f);
        }
    }

    public override void EnterWeakStatus()
    {
        base.EnterWeakStatus();
        // Entering weak status costs 25 HP while above 100: 130 goes to 105, and 100 stays 100.
        if(creature.HP > 100)
        {
            creature.HP -= 25;
        }
    }

    private IEnumerator CakeBreak()
    {
        Idle("idle");
        // The tree stays off for the whole break animation.
        behavior.enabled = false;
        var entry = creature.spine.state.SetAnimation(0, "2F_break", false);
        yield return new WaitForSeconds(entry.Animation.Duration);
        Level = 3;
        Idle("idle");
        behavior.enabled = true;
        // Stage 3 stays weak, so the base damage gate stays open without the vacuum.
        isWeak = true;
    }

    public GameObject minion;
    private void DropStrawberry()
    {
        // Two to four strawberries, since the integer maximum is excluded. Each dies with the
        // boss, starts at the body center and is thrown without spin toward a point near the
        // target.
        int total = Random.Range(2, 5);
        for (int i = 0; i < total; ++i)
        {
            GameObject egg = Instantiate(minion);
            egg.AddComponent<BossMinion>().SetBoss(this);
            egg.transform.position = creature.center.position;
            DropObject drop = egg.AddComponent<DropObject>();
            Vector3 shootPos = target.position + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5));
            Vector3 direction = (shootPos - transform.position).normalized;
            drop.angularSpeedMin = 0;
            drop.angularSpeedMax = 0;
            drop.SetDirection(direction);
        }
    }
}
