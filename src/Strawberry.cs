/*
 * Enemy that summons one minion type 0.5 local units along x, with a pooled smoke puff there. It
 * tracks live minions through SummonDeadCallback, against a cap that is randomized at setup.
 */
using UnityEngine;
using Spine;

public class Strawberry : CreatureController, ISummonControl {

    public EnemyType summonList;
    public GameObject summonSmoke;

    private int summonCount = 0;
    public int summonMAX = 3;
    
    public override void Setup()
    {
        base.Setup();
 
        PoolManager.SharedInstance.CreateEntity(summonSmoke, 1);
        // Int Random.Range excludes the upper bound, so the default 3 becomes 1 or 2, and 1 stays
        // 1. A second Setup would draw from the already reduced value.
        summonMAX = Random.Range(1, summonMAX);
    }

    public bool IsSummonMAX()
    {
        return summonCount >= summonMAX;
    }
    public void Summon()
    {
        Vector3 pos = transform.position + transform.TransformVector (new Vector3 (0.5f, 0f, 0f));
        GameObject minion = EnemySpawn.CreateEnemy (summonList, pos);
        if (minion != null) {
            minion.transform.position = pos;

            SummonDeadCallback callback = minion.AddComponent<SummonDeadCallback> ();
            callback.SetTarget (this);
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
