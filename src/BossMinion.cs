using UnityEngine;

public class BossMinion : MonoBehaviour
{
    private BossController boss;

    public void SetBoss(BossController boss)
    {
        this.boss = boss;
        // Subscribes so the minion dies with the boss; SetBoss must run before OnDestroy, which
        // unsubscribes from boss.
        boss.OnBossDead += FollowDead;
    }

    private void OnDestroy()
    {
        boss.OnBossDead -= FollowDead;
    }
    private void FollowDead(BossController boss)
    {
        CreatureController creature = GetComponentInChildren<CreatureController>();
        // Null once the minion has gone off (inactive); it is skipped.
        if (creature != null)
            creature.Dead();
    }
}
