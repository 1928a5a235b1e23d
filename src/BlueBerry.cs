/*
 * A creature that latches onto a transform and rides along with it until it is dropped. Snap
 * records the current offset, slows the target through a buff and sets the behaviour flag, and
 * UpdateLogic then pins the berry at that offset every tick. Drop throws it 3 units in a random
 * direction, and if no terrain tile lies there it dies instead of landing.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.Tilemaps;

public class BlueBerry : CreatureController
{
    public float snapSlowValue = -50;
    public float blockThreshold = 3;
    private Transform snapTarget;
    private Vector3 offset;
    public GameObject shadow;
    private float dropDuration = 0.3f;
    private Tilemap tilemap;

    public override void Setup()
    {
        base.Setup();
        tilemap = GameObject.FindGameObjectWithTag("Terrain").GetComponentInChildren<Tilemap>();
    }

    public override bool UpdateLogic()
    {
        if (!base.UpdateLogic()
            || snapTarget == null)
        {
            return false;
        }

        transform.position = snapTarget.position + offset;
        return true;
    }

    public void Snap(Transform snapTarget)
    {
        this.snapTarget = snapTarget;
        // The offset is taken before following starts, so the berry keeps the gap it had at the
        // moment of contact.
        offset = transform.position - snapTarget.position;
        behavior.SetVariableValue("isSnapping", true);
        var buffObj = new BuffBerrySnap(this, snapSlowValue, blockThreshold);
        target.GetComponentInChildren<CreatureController>().AddBuff(buffObj);
        creature.SetupRenderTarget(snapTarget, 1);
        creature.spine.state.SetAnimation(0, "happy", true);
    }

    public void Drop()
    {
        snapTarget = null;
        creature.SetupRenderTarget(null, 0);

        Vector3 dropOffset;
        Vector3 randomDir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
        // Normalising fixes the throw at 3 units: for example, randomDir (0.5, -0.5) becomes about
        // (2.12, -2.12).
        dropOffset = randomDir.normalized * 3;
        Vector3 dropTarget = transform.position + dropOffset;

        // The landing cell is checked on the tilemap found in Setup, and an empty cell kills the
        // berry.
        if (tilemap.HasTile(tilemap.WorldToCell(dropTarget)))
        {
            creature.spine.state.SetAnimation(0, "spin", true);
            transform.DOShakeRotation(dropDuration, 90f, 10, 90f);
            body2D.DOMove(dropTarget, dropDuration).OnComplete(() =>
            {
                creature.spine.state.SetAnimation(0, "idle", true);
                // isSnapping is cleared only once the move finishes, so the behaviour keeps
                // treating the berry as snapped during the throw.
                behavior.SetVariableValue("isSnapping", false);
            });
        }
        else
        {
            Dead();
        }
    }

    public override bool Dead()
    {
        if (!base.Dead())
        {
            return false;
        }

        Destroy(shadow);
        return true;
    }
}
