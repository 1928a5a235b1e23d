/*
 * Spine events drive this enemy: "attack" fires its damage emitter and "hit_the_ground" drops the
 * first prefab in dropThings near spawnTransform. After each base attack, track 0 is cleared.
 */
using UnityEngine;

public class Parfait : CreatureController {
    public DamageEmitter emitter;

    public GameObject[] dropThings;

    public override void Setup()
    {
        base.Setup();

        creature.spine.state.Event += HandleEvent;
        emitter.Init(creature.uniqueID);
    }

    private void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "attack")
        {
            emitter.Emit();
        }
        else if(e.Data.Name == "hit_the_ground")
        {
            SpawnMinion();
        }
    }

    public override void Attack(Vector3 targetPos)
    {
        base.Attack(targetPos);
        // clear the animation
        creature.spine.state.SetEmptyAnimation(0, 0);
    }

    public Transform spawnTransform;
    public Vector3 SpawnPosition
    {
        get
        {
            // Random offset of up to 0.5 on each axis around spawnTransform.
            return spawnTransform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
        }
    }

    private void SpawnMinion()
    {
        var thing = GameObject.Instantiate(dropThings[0]);
        thing.transform.position = SpawnPosition;
    }
}
