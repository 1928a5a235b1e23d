/*
 * Uses the "run_hide_in_sand" run animation while it has a target, and the plain run otherwise.
 */
using UnityEngine;

public class MangoShark : CreatureController
{
	public override void Run(Vector2 endPos, System.Action callback, string aniName = "run")
    {
        if(target != null)
        {
            base.Run(endPos, callback, "run_hide_in_sand");
        }
        else
        {
            base.Run(endPos, callback, "run");

        }
    }
}
