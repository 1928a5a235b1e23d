/*
 * Suicide enemy that, when it destroys itself while alive, deactivates and then fires an
 * explosion, emits bullets from an emitter tied to its UniqueID, and spawns one minion at its
 * spot. On death it leaves a residue copy at its position and hands it to the pool's fragment
 * queue.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Spine;

public class TinySnowman : SuicideCreature {

	public EnemyType minion;
	public ExplosionCreater explosion;
    public BulletEmitter emitter;
    public GameObject residue;

    public override void Setup()
    {
        base.Setup();

        emitter.Init(UniqueID);
    }

    public override void DestroySelf()
    {
        // Does nothing once isDead is set.
        if (!isDead) {
            gameObject.SetActive(false); 
            EmittAndSummon();
        }
    }

    protected override void DeadCallback()
    {
        base.DeadCallback();
        GameObject residueCopy = GameObject.Instantiate(residue);
        residueCopy.transform.position = transform.position;
        PoolManager.SharedInstance.EnqueueFragment(residueCopy);
    }

    private void EmittAndSummon()
    {
        explosion.Create(0);
        emitter.Emit();
        
        GameObject summoned = EnemySpawn.CreateEnemy(minion, transform.position);
        if (summoned != null) {
            summoned.transform.position = transform.position;
        }
    }
}
