/*
 * The behaviour tree is disabled in Awake so that nothing acts while the "born" animation plays.
 * It is re-enabled when that animation completes. While the brother has a target, it runs with the
 * "run_with_attack" animation.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class OrangeBrother : CreatureController
{
    private void Awake()
    {
        var bt = GetComponent<BehaviorTree>();
        bt.enabled = false;
    }

    public override void Setup()
    {
        base.Setup();

        var entry = creature.spine.state.SetAnimation(0, "born", false);
        entry.Complete += delegate (Spine.TrackEntry trackEntry) 
        {
            var bt = GetComponent<BehaviorTree>();
            bt.enabled = true;
        };
    }

    public override void Run(Vector2 endPos, System.Action callback, string aniName = "run")
    {
        if (target != null)
        {
            base.Run(endPos, callback, "run_with_attack");
        }
        else
        {
            base.Run(endPos, callback, "run");

        }
    }
}
