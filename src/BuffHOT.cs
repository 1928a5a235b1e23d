/*
 * Heal-over-time buff: stores its duration and heals the target by healingValue on every tick.
 */
using UnityEngine;

public class BuffHOT : Buff {
    float healingValue;
    public BuffHOT(float value, float duration) {
        healingValue = value;
        this.duration = duration;
    }

    public override void OnTick() {
        base.OnTick();
        target.Heal(healingValue);
    }
}
