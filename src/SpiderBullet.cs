/*
 * A bullet that leaves a pooled net wherever its damage ends, prewarming ten nets when it starts.
 */
using UnityEngine;

public class SpiderBullet : Bullet
{
    public GameObject net;

    public override void Start()
    {
        base.Start();
        PoolManager.SharedInstance.CreateEntity(net, 10);
    }
    public override void Setup(float shotSpeed, float range, bool penetration = false)
    {
        // The range is randomised between a third of the given value and the full value: for
        // example, a range of 9 becomes somewhere from 3 to 9.
        float realRange = UnityEngine.Random.Range(range/3, range);
        base.Setup(shotSpeed, realRange, penetration);
    }

    public override void DamageOver()
    {
        base.DamageOver();

        var swamp = PoolManager.SharedInstance.GetEntity(net);
        swamp.transform.position = transform.position;
    }
}
