/*
 * Unique buff that hands the player's control to BlockControl until enough of the five action
 * buttons have been pressed, showing a pooled tip above the player meanwhile.
 */
using UnityEngine;

public class BuffQTE : Buff {
    int blockTime;
    PlayerController player;
    GameObject tip;

    const string tipKey = "QTETip";

    public BuffQTE(float count) {
        isUnique = true;
        // The float count is truncated, so 2.9 needs two presses.
        blockTime = (int)count;

        // The tip prefab is loaded from Resources and pooled only the first time an instance is
        // built.
        if (!PoolManager.SharedInstance.IsEntityExist(tipKey)) {
            GameObject tipObj = Resources.Load<GameObject>("Prefab/UI/QTETip");
            PoolManager.SharedInstance.CreateEntity(tipKey, tipObj);
        }
    }

    public override bool OnCast(CreatureController target) {
        if (!base.OnCast(target)) {
            return false;
        }
        player = target as PlayerController;
        // Installs the press counter as the player's control action; OnRemove clears it again with
        // null.
        player.SetControlAction(BlockControl);

        tip = PoolManager.SharedInstance.GetEntity(tipKey);
        tip.GetComponent<FollowTarget>().SetTarget(target.transform, new Vector3(0, 2, 0));
        return true;
    }

    public override void OnRemove() {
        base.OnRemove();
        if (player != null) {
            player.SetControlAction(null);
            tip.transform.SetParent(PoolManager.SharedInstance.transform);
            tip.SetActive(false);
        }
    }

    void BlockControl () {
        // Pressing several of these buttons together still counts once, as the checks are joined
        // by OR; at zero OnRemove restores control and returns the tip, hidden, to the pool's
        // parent.
        if (player.IsButtonDown("Fire")
            || player.IsButtonDown("Interaction")
            || player.IsButtonDown("Dodge")
            || player.IsButtonDown("Reload")
            || player.IsButtonDown("UseItem")) {
            blockTime--;
        }

        if (blockTime == 0) {
            OnRemove();
        }
    }
}
