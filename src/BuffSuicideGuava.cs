/*
 * After the target is killed, instantiates the SuicideBomb prefab from Resources at its position;
 * BeforeKilled does nothing and skips the base.
 */
using UnityEngine;

public class BuffSuicideGuava : Buff {
    public BuffSuicideGuava() {
    }

    public override void BeforeKilled() {
        
    }

    public override void AfterKilled() {
        base.AfterKilled();
        GameObject bomb = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Damage/SuicideBomb"));
        bomb.transform.position = target.transform.position;
    }
}
