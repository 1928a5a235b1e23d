/*
 * Holds a player in a berry's snap: casting swaps the player's control action for BlockControl,
 * shows a pooled QTE icon 2 units above them and changes their move speed. Merge records each
 * further berry; each check that finds a listed button down uses one escape, and at zero OnRemove
 * drops every recorded berry and restores control, speed and the icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffBerrySnap : Buff
{
    private float changePercent;
    private int blockTime;
    private PlayerController player;
    private List<CreatureController> snapBerryList;

    private GameObject tip;
    private const string tipKey = "IconQTE";

    public BuffBerrySnap(CreatureController source, float speedChange, float blockTime)
    {
        isUnique = true;
        this.source = source;
        // The creating berry is the first source; Merge appends the source of each later buff of
        // this type.
        snapBerryList = new List<CreatureController>() { source };

        this.changePercent = speedChange;
        // The escape count is truncated, so 3.9 gives 3 presses.
        this.blockTime = (int)blockTime;

        //判断对象池中是否生成对象
        if (!PoolManager.SharedInstance.IsEntityExist(tipKey))
        {
            var tipGo = Resources.Load<GameObject>("Prefab/UI/IconQTE");
            PoolManager.SharedInstance.CreateEntity(tipKey, tipGo, 1);
        }
    }

    public override void Merge(Buff sameBuff)
    {
        //记录每个来源
        snapBerryList.Add(sameBuff.source);
    }

    public override bool OnCast(CreatureController target)
    {
        if (!base.OnCast(target))
            return false;

        player = target as PlayerController;
        player.SetControlAction(BlockControl);
        //tip显示，跟随玩家位置改变
        tip = PoolManager.SharedInstance.GetEntity(tipKey);
        tip.GetComponent<FollowTarget>().SetTarget(target.transform, new Vector3(0, 2, 0));

        // The amount ChangeMoveSpeed actually applied is kept, so that OnRemove can undo exactly
        // that amount by passing its negation.
        changePercent = target.ChangeMoveSpeed(changePercent);

        return true;
    }

    public override void OnRemove()
    {
        base.OnRemove();

        //所有来源掉落
        for (int i = 0; i < snapBerryList.Count; i++)
        {
            BlueBerry blueBerry = snapBerryList[i] as BlueBerry;
            blueBerry.Drop();
        }

        player.SetControlAction(null);
        tip.transform.SetParent(PoolManager.SharedInstance.transform);
        tip.SetActive(false);

        target.ChangeMoveSpeed(-changePercent);
    }

    public override void AfterKilled()
    {
        OnRemove();
    }

    private void BlockControl()
    {
        //剩余挣脱次数自减：开火键、交互键（互动装置）、翻滚键、换弹键（默认R）、使用道具（默认F）
        if (player.IsButtonDown("Fire") ||
                player.IsButtonDown("Interaction") ||
                player.IsButtonDown("Dodge") ||
                player.IsButtonDown("Reload") ||
                player.IsButtonDown("UseItem"))
        {
            // Several listed buttons down in the same check still cost only one escape, because
            // the whole condition decrements once.
            blockTime--;
        }

        //buff失效的条件是剩余挣脱次数归零
        if (blockTime == 0)
            OnRemove();
    }
}
