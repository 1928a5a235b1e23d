/*
 * Enemy whose behavior tree is off from Awake until its born animation completes. Its Run uses an
 * attacking run animation whenever a target is set and ignores the animation name passed in.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Spine;

public class TinySpider : CreatureController {

    private void Awake()
    {
        GetComponent<BehaviorTree>().enabled = false;
    }

    public override void Setup()
    {
        base.Setup();

        TrackEntry track_entry = creature.spine.state.SetAnimation(0, "born", false);
        track_entry.Complete += (TrackEntry trackEntry) => {
            GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled = true;
        };
    }

    public override void Run(Vector2 endPos, System.Action callback, string aniName = "run")
    {
        if (target != null) {
            base.Run(endPos, callback, "run_with_attack");
        }
        else
        {
            base.Run(endPos, callback, "run");
        }
    }
}
