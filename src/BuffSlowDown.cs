using UnityEngine;

/// <summary>
/// Unique speed-change buff with a pooled "BuffFXSlowDown" effect attached to the target for its
/// lifetime.
/// </summary>
public class BuffSlowDown : Buff {
    GameObject fx;
    float changePercent;

    public BuffSlowDown(float percent, float duration) {
        changePercent = percent;
        this.duration = duration;
        isUnique = true;
    }

    public override bool OnCast(CreatureController target) {
        if (!base.OnCast(target)) {
            return false;
        }

        fx = PoolManager.SharedInstance.GetEntity("BuffFXSlowDown");
        target.AttachBuffFX(fx);

        // The amount ChangeMoveSpeed actually applied replaces the requested percent, so OnRemove
        // reverses exactly what was changed.
        changePercent = target.ChangeMoveSpeed(changePercent);
        return true;
    }

    public override void OnRemove() {
        base.OnRemove();

        target.ChangeMoveSpeed(-changePercent);
        HideFX();
    }

    /// <summary>
    /// On death only the effect is hidden; the speed is not restored here.
    /// </summary>
    public override void AfterKilled() {
        base.AfterKilled();
        HideFX();
    }

    private void HideFX () {
        // Clearing the follow target first stops the pooled effect tracking the old target.
        fx.GetComponent<FollowTarget>().SetTarget(null);
        fx.SetActive(false);
    }
}
