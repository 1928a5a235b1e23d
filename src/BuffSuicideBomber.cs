/*
 * When the target dies, spawns the SuicideBomb prefab from Resources at its position; BeforeKilled
 * is overridden empty and skips the base call.
 */
using UnityEngine;

public class BuffSuicideBomber : Buff {
    public BuffSuicideBomber() {
    }

    public override void BeforeKilled() {

    }

    public override void AfterKilled() {
        base.AfterKilled();
        GameObject bomb = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Damage/SuicideBomb"));
        bomb.transform.position = target.transform.position;
    }
}
