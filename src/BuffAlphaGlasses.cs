/*
 * Grants one revival before death to a creature whose child TagTransform has the key "glasses":
 * the base step removes the buff first, then the target is marked alive, healed by 10 and given
 * the pooled healing effect, a glasses fragment drops, and the Spine skin switches to
 * "without_glasses".
 */
using UnityEngine;

public class BuffAlphaGlasses : Buff
{
    string healFXKey = "FXHealing";

    public BuffAlphaGlasses()
    {
        if (!PoolManager.SharedInstance.IsEntityExist(healFXKey))
        {
            GameObject fx = Resources.Load<GameObject>("Prefab/Particle/HealingFX");
            PoolManager.SharedInstance.CreateEntity(healFXKey, fx, 1);
        }
    }

    public override void BeforeKilled()
    {
        base.BeforeKilled();

        TagTransform tagTransform = target.CreatureObject.GetComponentInChildren<TagTransform>();
        // Any other key leaves the buff removed with no revival.
        if (tagTransform.key.CompareTo("glasses") != 0)
            return;

        //复活
        target.isDead = false;

        //加血
        target.Heal(10f);

        //眼镜脱落
        GameObject healFX = PoolManager.SharedInstance.GetEntity(healFXKey);
        healFX.GetComponent<FollowTarget>().SetTarget(target.transform);
        GameObject fragment = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Fragment/AlphaGlasses"));
        fragment.transform.position = tagTransform.transform.position;
        DropObject drop = fragment.GetComponent<DropObject>();
        drop.SetDirection(new Vector3(0.5f, -1, 0f));
        drop.transform.rotation = target.transform.rotation;

        //清除皮肤
        var skeletonAnimation = target.CreatureObject.GetComponent<Spine.Unity.SkeletonAnimation>();
        skeletonAnimation.Skeleton.SetSkin("without_glasses");
        // Resetting slots to the setup pose makes the new skin's attachments show at once.
        skeletonAnimation.Skeleton.SetSlotsToSetupPose();

        HostController hostController = target as HostController;
        hostController.CurrentWeapon = hostController.CurrentWeapon;
    }
}
