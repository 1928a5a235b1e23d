/*
 * Base skill whose OnCast succeeds by default; fx and fxKey hold subclasses' effect and its pool
 * key.
 */
using UnityEngine;

public class Skill {
    protected GameObject fx;
    protected string fxKey;

    public Skill() {
    }

    public virtual bool OnCast(CreatureController target) {
        return true;
    }
}
