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
        // Requires a CreatureController on this object or a child.
        creature.Dead();
    }
}
