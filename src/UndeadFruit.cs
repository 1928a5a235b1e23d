/*
 * Creature that shoots a penetrating ghost fire at most once per 3 second cycle: UpdateLogic
 * raises the attack flag when its timer passes the duration, CanAttack requires the flag, and
 * Attack launches a pooled ghost toward the target and clears it.
 */
using UnityEngine;
using DG.Tweening;

public class UndeadFruit : CreatureController
{
    public GameObject ghostFire;

    private bool attackCD;
    private float timer;
    private float duration;

    public override void Setup()
    {
        base.Setup();

        PoolManager.SharedInstance.CreateEntity(ghostFire, 5);
        duration = 3.0f;
    }

    public override bool UpdateLogic()
    {
        if (!base.UpdateLogic()) return false;

        timer += Time.deltaTime;
        // The timer keeps running while the flag is set, so the next flag comes at the next 3
        // second boundary, not 3 seconds after the attack.
        if (timer > this.duration)
        {
            attackCD = true;
            timer = 0;
        }
        return true;
    }
    public override bool CanAttack()
    {
        return base.CanAttack() && attackCD;
    }
    public override void Attack(Vector3 targetPos)
    {
        base.Attack(targetPos);
        var ghost = PoolManager.SharedInstance.GetEntity(ghostFire);
        Bullet bullet = ghost.GetComponent<Bullet>();
        bullet.Init(creature.GetInstanceID());
        bullet.isPenetration = true;
        ghost.transform.position = transform.position;
        // The ghost is tweened to a point 12 units along the aim over 4 seconds and deactivated
        // when the tween completes.
        Vector3 endPos = (targetPos - transform.position).normalized * 12;
        endPos = transform.position + endPos;

        ghost.transform.DOMove(endPos, 4).OnComplete(()=> {
            ghost.SetActive(false);
        });

        attackCD = false;
    }
}
