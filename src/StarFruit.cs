/*
 * Enemy that, on its summon_tiny_star Spine event, summons a random type from summonList within
 * one unit on each axis. Each minion gets a SummonDeadCallback that lowers the count when it is
 * disabled; IsSummonMAX compares the count with summonMAX.
 */
using UnityEngine;

public class StarFruit : CreatureController, ISummonControl {

	public EnemyType[] summonList;

    private int summonCount = 0;
    public int summonMAX = 7;

    public override void Setup()
    {
        base.Setup();
        creature.spine.state.Event += OnSpineEvent;
    }

    private void OnSpineEvent (Spine.TrackEntry trackEntry, Spine.Event e) {
        if (e.Data.Name == "summon_tiny_star") {
            Summon();
        }
    }

    public bool IsSummonMAX()
    {
        return summonCount >= summonMAX;
    }

    public void Summon()
    {
        // Int Random.Range excludes the upper bound, so every index is in range; an empty
        // summonList makes the lookup throw.
        int index = Random.Range(0, summonList.Length);
        EnemyType monsterType = summonList[index];
        
        Vector3 pos = transform.position + new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), 0f);
        
        GameObject minion = EnemySpawn.CreateEnemy (monsterType, pos);
        if (minion != null) {
            minion.transform.position = pos;

            SummonDeadCallback callback = minion.AddComponent<SummonDeadCallback> ();
            callback.SetTarget (this);
            summonCount++;
        }
    }

    public void SummonDeadCallback()
    {
        summonCount--;
    }
}
