/*
 * Boss whose sneeze_shoot Spine event fires the sector emitter toward TargetPos. Public methods
 * create a landing area attack, spawn melon minions tied back to the boss, and toggle a collider
 * that damages players. It counts as stuck while weak, and drops its loot only on the first death
 * that the save data records.
 */
using UnityEngine;
using Spine;

public class Towser : BossController {

	public ExplosionCreater landAOE;
	public GameObject minion;
    public BulletEmitter sector;
    public GameObject againstPlayerDmg;
	
	private Vector3 targetPos;
    public override bool IsStuck {
        get {
            return isWeak;
        }
    }


    /// <summary>
    /// Write-only; until it is set, targetPos is the world origin, so sneezes aim there.
    /// </summary>
    public Vector3 TargetPos
    {
        set
        {
            targetPos = value;
        }
    }
    public override void Setup()
    {
        base.Setup();
        sector.Init(creature.uniqueID);
        creature.spine.state.Event += TowserEvent;
    }

    private void TowserEvent (TrackEntry trackEntry, Spine.Event e) {
        if (e.Data.Name == "sneeze_shoot") {
            Vector2 direction = targetPos - transform.position;
            sector.Emit(direction);
        }
    }

	public void CreateAroundAOE()
	{
		landAOE.Create (creature.uniqueID);
	}

	public void CreateMelonMinions()
	{
		// Int Random.Range excludes 9, giving 5 to 8 minions.
		int count = Random.Range (5, 9);
        for (int i = 0; i < count; i++) {
            GameObject melon_minion = Instantiate(minion);
            // The int overload yields only -1 or 0 per axis, so minions land at one of four
            // offsets.
            melon_minion.transform.position = transform.position + new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0);
            BossMinion boss_minion_script = melon_minion.AddComponent<BossMinion>();
            boss_minion_script.SetBoss(this);
        }
	}

    public void EnableAgainstPlayerCollider(bool value)
    {
        againstPlayerDmg.SetActive(value);
    }
    protected override void DeadCallback()
    {
        // The WeaponShop key reads 0 until set, so the flag is written, loot dropped and the save
        // written only on that first death.
        if(SCSaveData.SharedInstance.GetInt(SCSaveData.DataKey.WeaponShop.ToString(),0)==0)
        {
            SCSaveData.SharedInstance.SetInt(SCSaveData.DataKey.WeaponShop.ToString(), 1);
            lootList.DropLoot(false);
            SCSaveData.SharedInstance.Save();
        }

        base.DeadCallback();
    }
}
