/*
 * Drives a player-style creature that carries up to two weapons and one active item. Pickups go
 * through GetLoot into AddWeapon or AddActiveItem, which parent the item to a hand transform, hide
 * its own renderer and let HostObject draw it on the skeleton instead. Attacks start in Attack or
 * AttackInDirection: ranged weapons fire at once, while melee weapons fire later, when the Spine
 * event "melee_attack" reaches HandleAttackEvent. The doingAction flag is shared by item use,
 * reloading, switching and attacking, so only one of these runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HostController : CreatureController
{
    #region fields: Basic
    protected HostObject host;
    protected List<Weapon> weaponList;
    /// <summary>
    /// Assigning this also updates the skeleton: a weapon is drawn in its hand slot, and null
    /// clears both slots and track 1.
    /// </summary>
    private Weapon _currentWeapon;
    public Weapon CurrentWeapon
    {
        get { return _currentWeapon; }
        set
        {
            _currentWeapon = value;
            if (_currentWeapon != null)
            {
                host.ShowWeapon(_currentWeapon);
            }
            else
            {
                host.HideAllWeapon();
            }
         }
    }

    public ActiveItem currentActiveItem;

    protected bool doingAction;

    public event Action<Weapon, Weapon> SwitchWeaponEvent;
    public event Action<Weapon, int> AddWeaponEvent;
    public event Action DestroyHost;
    #endregion

    #region fields: Main Attack
    /// <summary>
    /// Seconds since the last melee attack started, advanced in UpdateLogic and reset to 0 in
    /// AttackInDirection.
    /// </summary>
    private float _comboTimer;
    /// <summary>
    /// Kept as a field because melee damage is applied later in HandleAttackEvent, which reads the
    /// direction stored at attack time.
    /// </summary>
    private Vector2 _attackDirection;
    /// <summary>
    /// Length of the last melee animation, as returned by DoWeaponAction; the combo window opens
    /// when this much time has passed.
    /// </summary>
    private float _comboDuration;
    #endregion

    #region fields: Main Movement
    protected Vector2 faceDirection = new Vector2(1, 0);
    #endregion

    #region fields: Put in Struct
    public float itemCDSpeed = 1;
    /// <summary>
    /// Width in seconds of the combo window that follows the end of a melee animation.
    /// </summary>
    private float fixedDuration = 0.5f;
    #endregion

    #region Main Methods
    public override void Setup()
    {
        base.Setup();

        // The list must exist before AddWeapon runs just below, because AddWeapon reads its Count.
        weaponList = new List<Weapon>();
        host = GetComponentInParent<HostObject>();
        var cfg = GetComponentInParent<CreatureConfigs>();
        if (cfg != null)
        {
            var weapon = cfg.GetWeapon();
            if (weapon != null)
            {
                AddWeapon(weapon);
            }

            var hp = cfg.GetHP();
            if (hp > 0)
            {
                // A configured HP sets both current and maximum HP; values of 0 or less keep the
                // base values.
                creature.HP = hp;
                creature.HPMax = hp;
            }
        }

        // Subscribed once here; melee hits depend on this handler receiving the animation events.
        creature.spine.state.Event += HandleAttackEvent;
    }

    public override bool UpdateLogic()
    {
        // When the base update reports false, the item cooldown and the combo timer stay frozen
        // for this frame.
        if (!base.UpdateLogic())
            return false;

        if (currentActiveItem != null)
        {
            currentActiveItem.UpdateCD(itemCDSpeed);
        }

        _comboTimer += Time.deltaTime;
        return true;
    }
    #endregion

    #region Weapon%Item Methods
    public virtual bool GetLoot(GameObject obj)
    {
        // OnLoot can refuse the pickup, and in that case the object is left alone and false is
        // returned.
        var item = obj.GetComponent<ItemObject>();
        if (!item.OnLoot(this))
            return false;

        // The global:: prefix is needed because the private coroutine method named ActiveItem
        // hides the type name inside this class.
        if (item is global::ActiveItem)
        {
            AddActiveItem(item as ActiveItem);
        }
        else if (item is Weapon)
        {
            AddWeapon(item as Weapon);
        }

        return true;
    }

    public void AddActiveItem(ActiveItem item)
    {
        // 卸载原本的武器, 捡起新武器
        if (currentActiveItem != null)
        {
            // The previously held item goes back to the pool and is dropped at the host's
            // position, so only one active item is held at a time.
            PoolManager.SharedInstance.DropExistItem(currentActiveItem.gameObject, transform.position);
        }
        currentActiveItem = item;
        item.ownerID = UniqueID;

        item.transform.SetParent(host.oneHand);
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.identity;
        // The item stays attached to the hand transform but its own renderer is turned off.
        item.GetComponent<Renderer>().enabled = false;
    }

    public void UseActiveItem()
    {
        if (currentActiveItem == null || !currentActiveItem.CanUse() || doingAction)
            return;

        // The guard above stops a second use from starting while the coroutine below still holds
        // doingAction.
        StartCoroutine(ActiveItem());
    }

    private IEnumerator ActiveItem()
    {
        doingAction = true;

        var data = new Hashtable();
        // The item receives the facing direction under the key "Direction".
        data.Add("Direction", faceDirection);
        currentActiveItem.Active(this, data);

        // The "knock" animation is played on track 1, which is the weapon track, so the weapon
        // pose is replaced until the wait ends.
        var track = creature.spine.state.SetAnimation(1, "knock", false);
        yield return new WaitForSeconds(track.Animation.Duration);

        doingAction = false;
        // Restores the weapon's idle pose on track 1 after the knock animation has finished.
        SetupWeapon();
    }

    /// <summary>
    /// 添加武器
    /// </summary>
    /// <param name="weapon"></param>
    public void AddWeapon(Weapon weapon)
    {
        weapon.ownerID = UniqueID;

        // 卸载原本的武器, 捡起新武器
        if (weaponList.Count >= 2)
        {
            PoolManager.SharedInstance.DropExistItem(CurrentWeapon.gameObject, transform.position);
            CurrentWeapon.OnAttack -= OnWeaponAttack;
            weaponList.Remove(CurrentWeapon);
        }

        // Dual-mode weapons are parented to the one-hand transform, the same as one-handed
        // weapons.
        switch (weapon.holdMode)
        {
            case Weapon.HoldMode.onehand:
                weapon.transform.SetParent(host.oneHand);
                break;
            case Weapon.HoldMode.twohands:
                weapon.transform.SetParent(host.twoHands);
                break;
            case Weapon.HoldMode.dual:
                weapon.transform.SetParent(host.oneHand);
                break;
        }
        weapon.transform.localPosition = Vector3.zero;
        weapon.transform.localRotation = Quaternion.identity;
        weapon.GetComponent<SpriteRenderer>().enabled = false;

        weaponList.Add(weapon);
        weapon.OnAttack += OnWeaponAttack;

        // Picking up a weapon always equips it at once, and AddWeaponEvent then reports it
        // together with the new list size.
        CurrentWeapon = weapon;
        SetupWeapon();

        if(this.AddWeaponEvent != null)
        {            
            this.AddWeaponEvent(CurrentWeapon, weaponList.Count);
        }

        string saveKey = "manual_" + weapon.keyName;
        // Stores 1 in the save data under "manual_" followed by the weapon's keyName.
        SCSaveData.SharedInstance.SetInt(saveKey, 1);
    }

    private void OnWeaponAttack(Weapon weapon, DamageObject dmg)
    {
        // Every attack made by an owned weapon passes its weapon and damage object through each
        // active buff.
        for (int i = 0; i < buffList.Count; i++)
        {
            var buff = buffList[i];
            buff.OnAttack(weapon, dmg);
        }
    }

    /// <summary>
    /// 交换武器$循环交换武器
    /// </summary>
    /// <param name="isNext"></param>
    public void SwitchWeapon(bool isNext)
    {
        if (doingAction)
            return;

        if (weaponList.Count == 0)
            return;

        int index = weaponList.IndexOf(CurrentWeapon);
        // The index wraps in both directions. For example, with two weapons and the current one at
        // index 1, isNext gives 2, which wraps to 0; with a single weapon it wraps back to the
        // same index, so nothing changes.
        index = isNext ? index + 1 : index - 1;

        if (index < 0)
        {
            index = weaponList.Count - 1;
        }
        else if (index >= weaponList.Count)
        {
            index = 0;
        }

        if (CurrentWeapon != null && index != weaponList.IndexOf(CurrentWeapon))
        {
            var curWeapon = this.CurrentWeapon;
            var newWeapon = weaponList[index];
            if (this.SwitchWeaponEvent != null)
            {
                // The event fires before the change, while CurrentWeapon is still the old weapon.
                this.SwitchWeaponEvent(curWeapon, newWeapon);
            }

            CurrentWeapon = newWeapon;
            SetupWeapon();
        }
    }

    public void SetupWeapon()
    {
        if (CurrentWeapon == null)
        {
            creature.spine.state.ClearTrack(1);
            host.aimPivot.transform.localRotation = Quaternion.identity;
        }
        else
        {
            host.SetupWeapon(CurrentWeapon.IdleAnimation);
        } 
    }
    #endregion

    #region Attack Methods
    public override bool CanAttack()
    {
        if (CurrentWeapon == null || !CurrentWeapon.CanAttack() || doingAction)
            return false;

        return true;
    }

    public override void Attack(Vector3 targetPos)
    {
        Vector2 direction;
        var pos = targetPos - host.aimPivot.transform.position;
        direction = pos.normalized;

        if (CurrentWeapon is RangedWeapon)
        {
            var weapon = CurrentWeapon as RangedWeapon;
            // For ranged weapons, a target farther than 1.5 times the distance from the aim pivot
            // to the muzzle is aimed at from the muzzle. A closer target uses the weapon's own
            // right vector, because a direction measured from the muzzle is not usable that close.
            // For example, a muzzle 0.4 away gives a limit of 0.6.
            float maxDistance = Vector3.Distance(host.aimPivot.transform.position, weapon.FirePosition()) * 1.5f;
            float dis = Vector3.Distance(host.aimPivot.transform.position, targetPos);
            if (dis > maxDistance)
            {
                direction = (targetPos - weapon.FirePosition()).normalized;
            }
            else
            {
                direction = CurrentWeapon.transform.right;
            }
        }

        AttackInDirection(direction);
    }

    protected void AttackInDirection(Vector2 direction)
    {
        // Recoil is an impulse along the facing direction, scaled by the weapon's recoil times 10.
        body2D.AddForce(faceDirection * CurrentWeapon.recoil * 10f, ForceMode2D.Impulse);

        _attackDirection = direction;

        if (CurrentWeapon is MeleeWeapon)
        {
            var weapon = CurrentWeapon as MeleeWeapon;

            var animationName = weapon.AttackAnimation;
            // The combo animation is chosen only when the time since the last melee attack falls
            // after that attack's length but within fixedDuration of its end. For example, with a
            // 0.6 s animation, 0.8 s falls inside the window from 0.6 to 1.1, so the combo plays.
            if (_comboTimer > _comboDuration && _comboTimer < _comboDuration + fixedDuration)
            {
                animationName = weapon.ComboAnimation;
            }

            _comboDuration = host.DoWeaponAction(animationName);
            weapon.AttackStarted(_comboDuration);
            _comboTimer = 0;
        }
        else
        {
            // Ranged attacks play their animation and apply damage in the same call, with no
            // animation event involved.
            host.DoWeaponAction(CurrentWeapon.AttackAnimation);

            CurrentWeapon.Attack(host.baseCrit, _attackDirection);
            WeaponAttackEffect();
        }
    }

    private void HandleAttackEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "melee_attack")
        {
            // Applies the melee damage that was deferred in AttackInDirection, using the direction
            // stored at that time.
            CurrentWeapon.Attack(host.baseCrit, _attackDirection);
            WeaponAttackEffect();
        }
    }

    protected virtual void WeaponAttackEffect()
    {

    }
    #endregion
    
    public override bool Dead()
    {
        if (!base.Dead())
            return false;

        host.aimPivot.transform.localRotation = Quaternion.identity;

        // Clearing the flag keeps an interrupted item use or reload from leaving the controller
        // locked.
        doingAction = false;

        return true;
    }

    #region Reload
    public virtual void Reload()
    {
        if (doingAction)
            return;

        doingAction = true;

        host.DoWeaponAction(CurrentWeapon.ReloadAnimation);
        // doingAction stays true until the weapon calls this callback when its reload finishes.
        CurrentWeapon.Reload(delegate 
        {
            doingAction = false;
        });
    }
    #endregion

    #region Aiming Methods
    public void Aim()
    {
        if (IsStuck)
            return;

        if (faceDirection == Vector2.zero)
        {
            host.aimPivot.transform.localRotation = Quaternion.identity;
        }
        else
        {
            float angle = Mathf.Atan2(faceDirection.y, faceDirection.x) * Mathf.Rad2Deg;
            // When the sprite is flipped, the angle is mirrored, so 30 degrees becomes 150.
            host.aimPivot.transform.localRotation = Quaternion.AngleAxis(IsFlipX ? 180 - angle : angle, Vector3.forward);
        }
    }
    #endregion

    #region Packing Methods
    public void EnergyChange(float value)
    {
        creature.EnergyMax = creature.EnergyMax + value;
        // Maximum energy is capped at 20, and any increase past that is lost.
        if (creature.EnergyMax > 20)
            creature.EnergyMax = 20;
    }

    public void CritChange(float value)
    {
        host.baseCrit += value;
    }

    public void MaxHPChange(float value)
    {
        host.HPMax += value;
        // Raising max HP heals by the same amount, while lowering it only clamps HP down to the
        // new maximum.
        if (value > 0)
        {
            host.HP += value;
        }
        else
        {
            if (host.HP > host.HPMax) host.HP = host.HPMax;
        }
    }

    public void ChangeItemCDSpeed(float value)
    {
        itemCDSpeed = value;
    }

    public void ChargeWeapon(float percent)
    {
        CurrentWeapon.Charge(percent);
        host.ShowWeapon(CurrentWeapon);        
    }
    #endregion

    #region
    protected virtual void OnDestroy()
    {
        if (this.DestroyHost != null)
        {
            // PetController subscribes to this event so that pets remove themselves along with
            // their master.
            this.DestroyHost();
        }
    }
    #endregion
}
