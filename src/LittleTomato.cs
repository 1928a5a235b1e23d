/*
 * Tomato enemy that digs along with a soil trail and switches to a run-away mode when its HP falls
 * below 3. Spine events drive its behaviour: "enable_attack" and "disable_attack" toggle a damage
 * object. "drop_hat" spawns a falling hat, swaps the trail for a shadow and adds a speed buff. The
 * behaviour tree is paused while the hat-drop animation plays and is told "isRunaway" when it
 * completes.
 */
using UnityEngine;

public class LittleTomato : CreatureController
{
    public GameObject damageEntity;
    public GameObject hat;
    public GameObject soilPrefab;
    public GameObject shadow;

    GameObject trail;

    public override void Setup()
    {
        base.Setup();

        this.gameObject.layer = LayerMask.NameToLayer("Enemy");
        creature.spine.state.Event += OnSpineEvent;

        // The trail is a separate object that follows this transform rather than being parented to
        // it.
        trail = Instantiate(soilPrefab);
        trail.AddComponent<FollowTarget>().SetTarget(transform);
    }

    bool isRunaway;

    public override void Run(Vector2 endPos, System.Action callback, string aniName = "run")
    {
        if (isRunaway)
        {
            base.Run(endPos, callback, "run_away");
        }
        else
        {
            base.Run(endPos, callback, "run");

        }
    }

    protected override void Hurt(DamageInfo damageInfo)
    {
        base.Hurt(damageInfo);
        // This runs only once, because isRunaway stays true after the first time.
        if (!isDead && !isRunaway && creature.HP < 3f)
        {

            isRunaway = true;

            // The behaviour tree is stopped so the hat drop can play without being overridden.
            this.behavior.enabled = false;
            Spine.TrackEntry entry = creature.spine.state.SetAnimation(0, "drop_hat", false);
            entry.Complete += delegate (Spine.TrackEntry trackEntry) 
            {
                this.behavior.enabled = true;
                behavior.SetVariableValue("isRunaway", isRunaway);
            };
        }
    }

    private void OnSpineEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "enable_attack")
        {
            damageEntity.SetActive(true);

            var dmg = GetComponentInChildren<DamageObject>();
            // The damage object is initialised with this creature's ID each time the attack is
            // enabled.
            dmg.Init(UniqueID);
        }
        else if (e.Data.Name == "disable_attack")
        {
            damageEntity.SetActive(false);
        }
        else if (e.Data.Name == "drop_hat")
        {
            var droppedHat = GameObject.Instantiate(hat);
            droppedHat.transform.position = transform.position;
            PoolManager.SharedInstance.EnqueueFragment(droppedHat);

            // The hat is thrown along the tomato's local x axis and uses the tomato's sorting
            // order.
            Vector3 direction = transform.rotation * new Vector3(1f, 0, 0);
            droppedHat.GetComponent<DropObject>().SetDirection(direction, GetComponent<Renderer>().sortingOrder);

            trail.SetActive(false);
            shadow.SetActive(true);

            AddBuff(new BuffSpeedChange(30f, 10f));
        }
    }
}
