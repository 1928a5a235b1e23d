/*
 * Lists per-category animation name overrides for a weapon. The IdleAnimation and AttackAnimation
 * getters scan the list in order and return the first entry of their category. They return null
 * when none exists, which Weapon.Awake treats as keeping its default. Reload entries are not read
 * by either getter.
 */
using UnityEngine;

public class WeaponCustomAnimation : MonoBehaviour
{
    public enum AnimationCategory { Idle,Attack,Reload}

    [System.Serializable]
    public class WeaponAnimationAsset
    {
        public AnimationCategory category;
        public string animation;
    }

    public WeaponAnimationAsset[] customAnimationList;

    public string IdleAnimation
    {
        get
        {
            for(int i=0;i< customAnimationList.Length; i++)
            {
                WeaponAnimationAsset asset = customAnimationList[i];
                if (asset.category == AnimationCategory.Idle)
                {
                    return asset.animation;
                }
            }
            return null;
        }
    }

    public string AttackAnimation
    {
        get
        {
            for (int i = 0; i < customAnimationList.Length; i++)
            {
                WeaponAnimationAsset asset = customAnimationList[i];
                if (asset.category == AnimationCategory.Attack)
                {
                    return asset.animation;
                }
            }
            return null;
        }
    }
}
