/*
 * Drives a player creature from Rewired input. Each logic tick reads movement, aim and nearby
 * interactive objects from the input player, then runs the installed control action, which by
 * default handles weapon switching, reload, items, dodging and firing. Setup must run before the
 * update methods, because it fills the aim bone, ghost effect, input player, control action and
 * badge list that they use. Money rises in LootMoney and falls in UseCoin and in Damage, where a
 * hit from a source the GameController counts as a player costs coins, which are dropped as
 * pickups. Badges are capped at three, and events tell listeners about an empty wallet, full
 * badges, new badges and teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;
using NorbeVex;
using Rewired;

public class PlayerController : HostController
{
    public int characterIndex = 0;
    public int playerIndex = 0;
    /// <summary>
    /// Rewired player whose actions drive this controller; Setup falls back to player 0 when
    /// SetupPlayer assigned nothing.
    /// </summary>
    public Player input = null;
    /// <summary>
    /// Coin balance, changed by LootMoney, UseCoin and player-sourced Damage.
    /// </summary>
    public int Money;

    private PlayerObject player;

    private List<Badge> badgeList;
    /// <summary>
    /// CheckBadgeFull reports full once badgeList holds this many badges.
    /// </summary>
    private const int badgeLimit = 3;

    /// <summary>
    /// Fresh instance of the PlayerObject's stored weapon, parented to the one-hand bone and fired
    /// by the last_attack Spine event.
    /// </summary>
    private PlayerWeapon lastWeapon = null;

    /// <summary>
    /// Routine run at the end of each successful UpdateLogic; SetControlAction replaces it.
    /// </summary>
    private Action controlAction;

	/// <summary>
	/// Origin for mouse aiming; its world coordinates are converted through this transform before
	/// use.
	/// </summary>
	private Bone aimPivot;
    private SkeletonGhostFX ghost;
    /// <summary>
    /// Set while a dodge tween runs, so UpdateMovement only plays the run animation and leaves the
    /// position to the tween.
    /// </summary>
    private bool isGuideMove;
	private CursorMouse mouse;

	#region Event
	public event Action MoneyNotEnough;
	public event Action BadgeFull;
	/// <summary>
	/// Receives the slot index, which is the badge count before the add, and the badge's sprite.
	/// </summary>
	public event Action<int, Sprite> AddNewBadge;
	public event Action DestroyPlayer;
	#endregion

	#region Property
    /// <summary>
    /// Reads zero instead of failing when no creature is attached; PlayerHPMax follows the same
    /// rule.
    /// </summary>
    public float PlayerHP {
        get {
             if (creature == null)
                return 0f;

            return creature.HP;
        }
    }
    public float PlayerHPMax {
        get {
            if (creature == null)
                return 0f;

            return creature.HPMax;
        }
    }
    #endregion

	public void SetupPlayer(int playerIndex, Player inputController)
	{
		this.playerIndex = playerIndex;
		this.input = inputController;
	}
    
    /// <summary>
    /// True only when the last active controller is a joystick; with no active controller it
    /// returns false.
    /// </summary>
    public bool IsJoystickController()
    {
        Controller controller = input.controllers.GetLastActiveController();
        if (controller != null && controller.type == ControllerType.Joystick)
            return true;

        return false;
    }

    public bool IsButtonDown(string actionName)
    {
        return input.GetButtonDown(actionName);
    }

    public override void Setup()
    {
		base.Setup();
		
		// init
		creature.Energy = creature.EnergyMax;

		creature.gameObject.tag = "Player";
		creature.gameObject.layer = LayerMask.NameToLayer("Player");

		IsPlayer = true;
        isFlipByInput = true;

        // Installs the default ControlByPlayer routine; a later SetControlAction call can swap it.
        SetControlAction();
        
        // aim
		aimPivot = host.spine.skeleton.FindBone("AimPivot");
        ghost = CreatureObject.GetComponentInChildren<SkeletonGhostFX>();

        // event
        creature.spine.state.Event += HandleLastAttackEvent;

		// mouse
        if (input == null) {
            // Used when SetupPlayer was never called.
            input = ReInput.players.GetPlayer(0);
        }

		// The cursor is only looked up when the input player has a mouse; otherwise mouse stays
		// null and UpdateLogic skips it.
		if (input.controllers.hasMouse) {
			mouse = CreatureObject.GetComponentInChildren<CursorMouse>();
		}

		// add default item
        CreatureConfigs config = GetComponentInParent<CreatureConfigs>();
        ActiveItem item = config.GetItem();
        if (item != null)
            AddActiveItem(item);

        // add last weapon
		player = GetComponentInParent<PlayerObject>();
		// The weapon gets this controller's UniqueID as owner, so its hits are credited to this
		// player.
		if (player != null && player.lastWeapon != null) {
			GameObject weapon = GameObject.Instantiate (player.lastWeapon);
			lastWeapon = weapon.GetComponent<PlayerWeapon> ();
			lastWeapon.ownerID = UniqueID;
			lastWeapon.transform.SetParent (host.oneHand);
			lastWeapon.transform.localPosition = Vector3.zero;
			lastWeapon.transform.localRotation = Quaternion.identity;
		}

		// init badge
		badgeList = new List<Badge>();
    }

	/// <summary>
	/// Moves by the velocity set in UpdateLogic, scaled by frame time; a speed of 0.1 or less
	/// counts as standing still.
	/// </summary>
	public override void UpdateMovement()
	{
        if (!IsActive || IsStuck)
            return;

        if (isGuideMove) {
            creature.Run("run");
            return;
        }


        if (velocity.magnitude > 0.1f) {
            creature.transform.Translate (velocity * Time.deltaTime, Space.World);
            creature.Run ("run");
        } else {
            creature.Idle ("idle");
        }
	}

	/// <summary>
	/// Returns false when the base rejects the tick or when control is disabled. In that case
	/// velocity is zeroed, so UpdateMovement idles, unless a dodge is running, in which case
	/// isGuideMove wins.
	/// </summary>
	public override bool UpdateLogic ()
	{
        if (!base.UpdateLogic())
            return false;

        if (IsDisableControl)
        {
            velocity = Vector3.zero;
            return false;
        }

        GameController gameController = GameController.SharedInstance;
        // Highlights the nearest interactive object, or closes this player's panel when none is
        // near.
        InteractiveObject interactive = gameController.NearbyInteractiveObject (transform.position);
        if (interactive != null) {
            interactive.OnHighlighted (playerIndex);
        } else {
            PanelUIManager.SharedInstance.ClosePlayerOpenedPanel (playerIndex);
        }

        // Pressing Interaction triggers the object. Releasing it, holding Fire or moving above 0.1
        // ends the interaction. Otherwise the held time is passed on each tick for hold
        // interactions.
        if (interactive != null) {
            if (input.GetButtonDown("Interaction")) {
                interactive.Interaction (this);
            } else {
                Vector2 direction = input.GetAxis2D ("Horizontal", "Vertical");
                if (input.GetButtonUp ("Interaction") || input.GetButton ("Fire") || direction.magnitude > 0.1f) {
                    interactive.InteractionEnd (this);
                } else {
                    float holdTime = input.GetButtonTimePressed ("Interaction");
                    interactive.Holding(holdTime);
                }
            }
        }
        
        Vector3 moveInput = input.GetAxis2D("Horizontal", "Vertical");

        // Normalizing gives any nonzero input full MoveSpeed: input (0.3, 0.3) becomes about
        // (0.707, 0.707) times MoveSpeed. Zero input stays zero.
        velocity = moveInput.normalized * MoveSpeed; 


        Controller controller = input.controllers.GetLastActiveController();
		if (controller != null) {

            // For keyboard or mouse, facing points from the AimPivot bone to the cursor, but the
            // flip compares the cursor with the body position.
            if(controller.type == ControllerType.Keyboard || controller.type == ControllerType.Mouse) {
                Vector3 pivotPos = transform.TransformPoint(new Vector3(aimPivot.WorldX, aimPivot.WorldY, 0f));
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePos.z = 0;

                faceDirection = (mousePos - pivotPos).normalized;
                FlipX (mousePos - transform.position);

				if (mouse != null)
					mouse.IsEnableOveriride = true;
            } else {
                Vector2 fireDirection = input.GetAxis2D("Fire Horizontal", "Fire Vertical");
                // Facing changes only when the right stick is past 0.3, so letting go of the stick
                // keeps the last aim.
                if (fireDirection.magnitude > 0.3f) {
                    faceDirection = input.GetAxis2D("Fire Horizontal", "Fire Vertical").normalized;
                }

                FlipX (faceDirection);

				if (mouse != null)
					mouse.IsEnableOveriride = false;
            }
		}

        // Runs after the facing is updated, so attacks and dodges use this tick's direction.
        controlAction.Invoke ();

        return true;
	}

    private void LateUpdate()
    {
        if (!IsActive)
            return;

        if (CurrentWeapon == null)
            return;

        // Reloads automatically once the weapon reports that it both needs and can reload.
        if (CurrentWeapon.NeedReload() && CurrentWeapon.CanReload())
        {
            Reload();
        }
    }

    #region override
    /// <summary>
    /// Clears flags that LastAttack or IgnoreDamagePeriod could leave set, since disabling the
    /// object stops their coroutines.
    /// </summary>
    private void OnEnable()
    {
        doingAction = false;
        isIgnoreDmg = false;
    }

    /// <summary>
    /// When the badges are full, a badge is refused before base loot handling; the full check also
    /// plays a sound and raises BadgeFull. The badge is attached only after the base accepts the
    /// object.
    /// </summary>
    public override bool GetLoot(GameObject obj)
    {
        Badge badge = obj.GetComponent<Badge>();
        if (badge != null && CheckBadgeFull())
            return false;

        if (!base.GetLoot(obj)) 
            return false;

        if (badge != null)
        {
            AddBadge(badge);
        }

        return true;
    }
    #endregion

    #region Changable Control
    
    /// <summary>
    /// Passing null restores the default player control.
    /// </summary>
    public void SetControlAction(Action control = null)
    {
        if (control == null)  
            controlAction = ControlByPlayer;    
        else
            controlAction = control;
    }

    private void ControlByPlayer()
    {
        if (input.GetButtonDown("SwitchWeapon")) {
            SwitchWeapon (true);
        }

        if (input.GetButtonDown ("Reload") && CurrentWeapon.CanReload()) {
            Reload ();
        }

        if (input.GetButtonDown ("UseItem")) {
            UseActiveItem();
        }

        if (input.GetButtonDown ("Dodge")) {
            // Dodges toward the movement input when it is above 0.1, otherwise toward the facing.
            if (input.GetAxis2D ("Horizontal", "Vertical").magnitude > 0.1f) {
                Dodge (input.GetAxis2D ("Horizontal", "Vertical"));
            } else {
                Dodge (faceDirection);
            }
        }

        // A ranged weapon with no ammo and no bullets left is hidden; once weapons are hidden,
        // holding Fire plays the last attack instead.
        if (CurrentWeapon is RangedWeapon) {
            RangedWeapon weapon = (CurrentWeapon as RangedWeapon);
            if (weapon.ammo_remains == 0 && weapon.bullet_remains == 0 && host.IsHideWeapon == false) {
                host.HideAllWeapon ();
            }
        }

        if (input.GetButtonDown ("Fire")) {
            CurrentWeapon.BeginAttack ();
        }

        // doingAction keeps LastAttack from restarting on every tick while Fire is held.
        if (input.GetButton ("Fire")) {
            if (CanAttack ()) {
                PlayerAttack ();
            } else if (host.IsHideWeapon && doingAction == false) {
                StartCoroutine (LastAttack ());
            }
        }

        if (input.GetButtonUp ("Fire")) {
            CurrentWeapon.EndAttack ();
        }

        Aim ();
    }
    #endregion

    /// <summary>
    /// Only a mouse as last controller aims at the cursor point; keyboard and joystick attack along
    /// faceDirection.
    /// </summary>
    private void PlayerAttack()
    {
        Controller controller = input.controllers.GetLastActiveController();
        if (controller == null)
            return;
            
        if (controller.type == ControllerType.Mouse) {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            Attack (mousePos);
        } else {
            AttackInDirection(faceDirection);
        }
    }

    /// <summary>
    /// Plays last_attack once on track 1 and queues an empty animation to clear that track
    /// afterward. doingAction stays set for the clip's duration. The hit itself comes from the
    /// Spine event in HandleLastAttackEvent.
    /// </summary>
    private IEnumerator LastAttack()
    {
        doingAction = true;
        host.HideAllWeapon ();

        TrackEntry track = creature.spine.state.SetAnimation (1, "last_attack", false);
        creature.spine.state.AddEmptyAnimation (1, 0f, 0f);

        yield return new WaitForSeconds (track.Animation.Duration);

        doingAction = false;
    }

    protected override void WeaponAttackEffect()
    {
        float duration, strength;
        int vibrato;
        CurrentWeapon.GetShakeFX(out duration, out strength, out vibrato);

        // Shakes the camera along the facing, with the weapon's strength and vibrato.
        ShakeCamera.ShakeDirection (this, duration, faceDirection.normalized * strength, vibrato);
    }
    
    private void HandleLastAttackEvent (TrackEntry trackEntry, Spine.Event e)
    {
        // The camera shake plays even when no last weapon exists.
        if (e.Data.Name == "last_attack") {
            if(lastWeapon != null)
                lastWeapon.Attack (host.baseCrit, faceDirection);

            WeaponAttackEffect ();
        }
    }

    protected override void Hurt(DamageInfo damageInfo)
    {
        base.Hurt (damageInfo);

        // A surviving hit adds camera shake and one second of ignored damage.
        if(!isDead) {
            ShakeCamera.ShakeRandom (this, 0.3f, 0.65f);
            StartCoroutine (IgnoreDamagePeriod ());
        }
	}

    IEnumerator IgnoreDamagePeriod()
    {
        isIgnoreDmg = true;
        yield return new WaitForSeconds(1f);
        isIgnoreDmg = false;
    }

    /// <summary>
    /// Damage from a player costs coins instead of HP. The coin cost is the damage's share of HPMax
    /// times Money, truncated, capped at Money, and values above 15 become 14. For example, damage
    /// 20 with HPMax 100 and Money 50 costs 10 coins; with Money 200 it would be 40, which becomes
    /// 14.
    /// </summary>
    public override void Damage(DamageInfo damageInfo)
    {
        if (GameController.SharedInstance.IsPlayer(damageInfo.sourceId))
        {
            Vector2 direction = -damageInfo.force.normalized;
            creature.Damage(direction, damageInfo.damagePosition);

            int value = (int)((damageInfo.damage / creature.HPMax) * Money);
            if (value > Money)
            {
                value = Money;
            }

            if(value > 15)
            {
                value = 14;
            }

            Money -= value;

            DropPlayerCoin(value, transform.position);
        }
        else
        {
            base.Damage(damageInfo);
        }
    }
    /// <summary>
    /// Drops one gold coin for each full 5 of value and one silver coin for each unit left over,
    /// all from the pool. For example, 14 gives 2 gold and 4 silver.
    /// </summary>
    void DropPlayerCoin(int value,Vector3 pos)
    {
        int large = value / 5;
        int small = value % 5;
        for (int i = 0; i < large; i++)
        {
            GameObject coinObject = PoolManager.SharedInstance.GetEntity("CoinGold");
            Coin coin = coinObject.GetComponent<Coin>();
            coin.DropByPlayer(pos);
        }

        for (int i = 0; i < small; i++)
        {
            GameObject coinObject = PoolManager.SharedInstance.GetEntity("CoinSilver");
            Coin coin = coinObject.GetComponent<Coin>();
            coin.DropByPlayer(pos);
        }

    }

    public override bool Dead()
    {
        if (!base.Dead()) 
            return false;

        // Weapons are hidden only when the base accepts the death.
        host.HideAllWeapon ();
        
        return true;
    }

    protected override void DeadCallback()
    {
        base.DeadCallback();

        // Spawns a ghost player at the creature's center and hands it this controller.
        GameObject ghostObject = (GameObject)Instantiate(Resources.Load("Prefab/Player/GhostPlayer"));
        ghostObject.transform.position = creature.center.position;
        PlayerGhost playerGhost = ghostObject.GetComponent<PlayerGhost>();
        playerGhost.Setup(this);
    }

    /// <summary>
    /// Re-enables the colliders and shows the weapon, then starts the one-second damage immunity
    /// used after hits.
    /// </summary>
    public void Revive(float hp = 1f)
    {
        isDead = false;
        creature.HP = hp;

        // active collider
        Collider2D[] cols = creature.GetComponents<Collider2D>();
        foreach (Collider2D col in cols) {
            col.enabled = true;
        }

        // display weapon
        host.ShowWeapon(CurrentWeapon);

        // healing effect
        GameObject healing = PoolManager.SharedInstance.GetEntity ("FXHealing");
        healing.GetComponent<FollowTarget> ().SetTarget (transform);

        StartCoroutine(IgnoreDamagePeriod());
    }

    public List<Sprite> GetWeaponList()
    {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < weaponList.Count; i++)
        {
            // Sprites follow weaponList order, one from each weapon's SpriteRenderer.
            list.Add(weaponList[i].GetComponent<SpriteRenderer>().sprite);
        }
        return list;
    }

    /// <summary>
    /// Costs 7 energy and fails when energy is 7 or less. For 0.3 s the body tweens 4 units along
    /// the direction with damage ignored and control disabled; the completion callback restores
    /// these flags and turns off the ghost trail. A zero direction stays in place but still spends
    /// the energy.
    /// </summary>
    public bool Dodge(Vector3 direction)
    {
        if (Energy > 7f)
            creature.Energy -= 7f;
        else
            return false;

        isIgnoreDmg = true;
        IsDisableControl = true;
        isGuideMove = true;
        
        Vector3 endPos = transform.position + direction.normalized * 4f;

        if (ghost != null)
            ghost.ghostingEnabled = true;

        body2D.DOMove(endPos, 0.3f)
        			.OnComplete(delegate () {
                        isIgnoreDmg = false;
                        IsDisableControl = false;
                        isGuideMove = false;

                        if(ghost != null) 
                            ghost.ghostingEnabled = false;
        			});
        SFXManager.SharedInstance.PlayGlobalSound("Dash");

        return true;
    }
	
	public void LootMoney(int value,bool isDropByPlayer)
    {
        Money += value;
        // Coins dropped by a player count toward a different achievement than other coins.
        if (isDropByPlayer)
        {
            GameController.SharedInstance.MakeAchievementProgress("loot_money_thief", (uint)value);
        }
        else
        {
            GameController.SharedInstance.MakeAchievementProgress("loot_money_10000", (uint)value);
        }
    }

	/// <summary>
	/// Deducts only when the balance covers value. Otherwise nothing is taken, the no-money sound
	/// plays if hasSFX is set, and MoneyNotEnough fires in any case.
	/// </summary>
	public bool UseCoin(int value, bool hasSFX = true)
	{
		if (Money < value) {
            if(hasSFX)
			    SFXManager.SharedInstance.PlayGlobalSound("no_money");

			if (MoneyNotEnough != null)
				MoneyNotEnough ();
			return false;
		}

		Money -= value;
        if (hasSFX)
		    SFXManager.SharedInstance.PlayGlobalSound("use_money");
		return true;
	}

    /// <summary>
    /// Returns true once three badges are held, and also plays the no-money sound and raises
    /// BadgeFull.
    /// </summary>
    public bool CheckBadgeFull()
    {
        if(badgeList.Count < badgeLimit) {
            return false;
        }

        SFXManager.SharedInstance.PlayGlobalSound("no_money");
        if(BadgeFull != null)
            BadgeFull();
        return true;
    }
	/// <summary>
	/// The badge follows the creature with its sprite hidden; listeners get the slot index before
	/// the add, so the first badge reports 0.
	/// </summary>
	public void AddBadge(Badge badge)
	{
		badge.transform.SetParent (creature.transform);
		badge.transform.localPosition = Vector3.zero;

		SpriteRenderer renderer = badge.GetComponent<SpriteRenderer> ();
		renderer.enabled = false;
        if(AddNewBadge != null)
		    AddNewBadge(badgeList.Count, renderer.sprite);

		badgeList.Add (badge);
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(DestroyPlayer != null)
            DestroyPlayer();
    }

    /// <summary>
    /// Game over raises the same DestroyPlayer event as OnDestroy.
    /// </summary>
    public void OnGameOver()
    {
        if(DestroyPlayer != null)
            DestroyPlayer();
    }

}
