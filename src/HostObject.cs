/*
 * Draws a host's held weapon on its Spine skeleton and plays weapon animations on track 1. The
 * weapon sprite is cloned into a region attachment and placed in either the one-hand or the
 * two-hands slot. Weapon actions play once, and then the stored idle animation is queued after
 * them. The idle animation name is stored by SetupWeapon and reused by DoWeaponAction.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using Spine.Unity.Modules.AttachmentTools;

public class HostObject : CreatureObject
{
    public SkeletonUtilityBone aimPivot;
    public Transform oneHand;
    public Transform twoHands;

    [SpineSlot]
    public string oneHandAttacher;
    [SpineSlot]
    public string twoHandsAttacher;

    private Slot oneHandSlot;
    private Slot twoHandsSlot;

    public float baseCrit;

    /// <summary>
    /// True when both hand slots are empty.
    /// </summary>
    public bool IsHideWeapon
    {
        get
        {
            if (oneHandSlot.Attachment == null && twoHandsSlot.Attachment == null)
            {
                return true;
            }
            return false;
        }

    }

    private string idleAnimation;

    public override void Awake()
    {
        base.Awake();
        // Awake must run before AttachSprite, because AttachSprite needs this shader and these
        // slots.
        attachmentShader = Shader.Find(DefaultPMAShader);
        oneHandSlot = spine.Skeleton.FindSlot(oneHandAttacher);
        twoHandsSlot = spine.Skeleton.FindSlot(twoHandsAttacher);
    }

    public void ShowWeapon(Weapon weapon)
    {
        // The old attachments are cleared first, so at most one hand slot shows a weapon.
        // Dual-mode weapons match no case below and are therefore left undrawn.
        HideAllWeapon();

        Sprite weaponSprite = weapon.GetComponent<SpriteRenderer>().sprite;        
        switch (weapon.holdMode)
        {
            case Weapon.HoldMode.onehand:
                // Set the attachment for our attacher bone to the generated one.
                // This is an example of a runtime skin modification.
                AttachSprite(oneHandSlot, weaponSprite);
                break;
            case Weapon.HoldMode.twohands:
                AttachSprite(twoHandsSlot, weaponSprite);
                break;
        }

        SetupWeapon(weapon.IdleAnimation);
    }

    private const string DefaultPMAShader = "Spine/Skeleton Tint";
    private RegionAttachment attachment;
    private Shader attachmentShader;
    private void AttachSprite(Slot slot, Sprite sprite)
    {
        // Each call builds a new attachment from the sprite, using the premultiplied-alpha clone.
        attachment = sprite.ToRegionAttachmentPMAClone(this.attachmentShader);
        slot.Attachment = attachment;
    }

    public void HideAllWeapon()
    {
        if (oneHandSlot != null)
        {
            oneHandSlot.Attachment = null;
        }
        if (twoHandsSlot != null)
        {
            twoHandsSlot.Attachment = null;
        }

        // Clears the weapon track with a mix duration of 0, so the pose stops at once.
        spine.state.SetEmptyAnimation(1, 0);
    }

    public void SetupWeapon(string idleAnimation)
    {
        // The name is stored even when no animation with that name exists, and DoWeaponAction
        // queues it later.
        this.idleAnimation = idleAnimation;
        var weaponIdle = spine.skeleton.data.FindAnimation(idleAnimation);
        if (weaponIdle != null)
        {
            spine.state.SetAnimation(1, weaponIdle, false);
        }
    }

    public override void Dead(bool isPlayer, System.Action callback)
    {
        aimPivot.transform.localRotation = Quaternion.identity;
        base.Dead(isPlayer, callback);
    }

    public float DoWeaponAction(string animation)
    {
        var track = spine.state.SetAnimation(1, animation, false);
        // After the action finishes, the stored idle animation is queued to return the weapon to
        // its rest pose. The returned value is the action's length only.
        spine.state.AddAnimation(1, this.idleAnimation, false, 0f);
        return track.Animation.Duration;
    }
}
