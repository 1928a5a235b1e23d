/*
 * Heal skill: casting heals the target by healValue and takes the pooled "FXHealing" effect, which
 * then follows the target with no offset.
 */
using UnityEngine;

public class SkillHeal : Skill {
    float healValue;

    public SkillHeal(float value) {
        healValue = value;
        fxKey = "FXHealing";
    }

    public override bool OnCast(CreatureController target) {
        if (!base.OnCast(target)) {
            return false;
        }

        target.Heal(healValue);

        fx = PoolManager.SharedInstance.GetEntity(fxKey);
        fx.GetComponent<FollowTarget>().SetTarget(target.transform);
        return true;
    }
}
