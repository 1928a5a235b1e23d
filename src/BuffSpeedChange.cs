/*
 * Timed move-speed buff: OnCast keeps the amount ChangeMoveSpeed really applied, and OnRemove
 * subtracts that same amount rather than the requested percent.
 */
using UnityEngine;

public class BuffSpeedChange : Buff {
    float changePercent;

    public BuffSpeedChange(float percent, float duration) {
        changePercent = percent;
        this.duration = duration;
    }

    public override bool OnCast(CreatureController target) {
        if (!base.OnCast(target)) {
            return false;
        }

        changePercent = target.ChangeMoveSpeed(changePercent);
        return true;
    }

    public override void OnRemove() {
        base.OnRemove();

        target.ChangeMoveSpeed(-changePercent);
    }
}
