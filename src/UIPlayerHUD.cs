using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's HUD: money, HP, energy, the held weapons, the active item and badges. It follows
/// the player's events and destroys itself when the player is destroyed or the game is over.
/// </summary>
public class UIPlayerHUD : MonoBehaviour
{
    public Text moneyText;
    public Image hpBar;
    public Image energyBar;
    public Image itemIcon;
    public Image[] weaponIcons;
    public Image currentWeaponIcon;
    public Image[] badgeIcons;
    public GameObject moneyWarning;
    public GameObject badgeWarning;
    public float warningTime = 1f;

    private PlayerController player;
    private float moneyWarningTimer;
    private float badgeWarningTimer;

    public PlayerController Player { get { return player; } }

    public void SetPlayer(PlayerController player)
    {
        this.player = player;

        player.MoneyNotEnough += OnMoneyNotEnough;
        player.BadgeFull += OnBadgeFull;
        player.AddNewBadge += OnAddNewBadge;
        player.DestroyPlayer += OnDestroyPlayer;
        player.SwitchWeaponEvent += OnSwitchWeapon;
        player.AddWeaponEvent += OnAddWeapon;

        for (int i = 0; i < badgeIcons.Length; i++)
        {
            badgeIcons[i].gameObject.SetActive(false);
        }
        ShowWarning(moneyWarning, false);
        ShowWarning(badgeWarning, false);
        // Weapons are shown from the first AddWeaponEvent, which comes when the player sets up.
        RefreshStatus();
    }

    private void OnDestroy()
    {
        Release();
    }

    void Release()
    {
        // Compared as a plain reference, so the events are also released while the player is
        // being destroyed.
        if ((object)player == null)
            return;

        player.MoneyNotEnough -= OnMoneyNotEnough;
        player.BadgeFull -= OnBadgeFull;
        player.AddNewBadge -= OnAddNewBadge;
        player.DestroyPlayer -= OnDestroyPlayer;
        player.SwitchWeaponEvent -= OnSwitchWeapon;
        player.AddWeaponEvent -= OnAddWeapon;
        player = null;
    }

    void Update()
    {
        if (player == null)
            return;

        RefreshStatus();

        if (moneyWarningTimer > 0)
        {
            moneyWarningTimer -= Time.deltaTime;
            if (moneyWarningTimer <= 0)
                ShowWarning(moneyWarning, false);
        }
        if (badgeWarningTimer > 0)
        {
            badgeWarningTimer -= Time.deltaTime;
            if (badgeWarningTimer <= 0)
                ShowWarning(badgeWarning, false);
        }
    }

    void RefreshStatus()
    {
        moneyText.text = player.Money.ToString();
        float hpMax = player.PlayerHPMax;
        hpBar.fillAmount = hpMax > 0 ? player.PlayerHP / hpMax : 0f;
        energyBar.fillAmount = player.EnergyMax > 0 ? player.Energy / player.EnergyMax : 0f;

        ActiveItem item = player.currentActiveItem;
        itemIcon.gameObject.SetActive(item != null);
        if (item != null)
        {
            itemIcon.sprite = item.GetComponent<SpriteRenderer>().sprite;
        }
    }

    /// <summary>
    /// Slots show the held weapons in order, empty slots are hidden, and currentWeaponIcon shows the
    /// one in hand.
    /// </summary>
    void RefreshWeapons(Weapon current)
    {
        var sprites = player.GetWeaponList();
        for (int i = 0; i < weaponIcons.Length; i++)
        {
            bool hasWeapon = i < sprites.Count;
            weaponIcons[i].gameObject.SetActive(hasWeapon);
            if (hasWeapon)
            {
                weaponIcons[i].sprite = sprites[i];
            }
        }

        if (currentWeaponIcon != null)
        {
            currentWeaponIcon.gameObject.SetActive(current != null);
            if (current != null)
            {
                currentWeaponIcon.sprite = current.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }

    void ShowWarning(GameObject warning, bool show)
    {
        if (warning != null)
            warning.SetActive(show);
    }

    void OnMoneyNotEnough()
    {
        ShowWarning(moneyWarning, true);
        moneyWarningTimer = warningTime;
    }

    void OnBadgeFull()
    {
        ShowWarning(badgeWarning, true);
        badgeWarningTimer = warningTime;
    }

    /// <summary>
    /// index is the number of badges held before this one, which is the new badge's slot.
    /// </summary>
    void OnAddNewBadge(int index, Sprite sprite)
    {
        if (index < 0 || index >= badgeIcons.Length)
            return;
        badgeIcons[index].gameObject.SetActive(true);
        badgeIcons[index].sprite = sprite;
    }

    /// <summary>
    /// Raised before CurrentWeapon changes, so the new weapon comes from the event.
    /// </summary>
    void OnSwitchWeapon(Weapon from, Weapon to)
    {
        RefreshWeapons(to);
    }

    void OnAddWeapon(Weapon weapon, int count)
    {
        RefreshWeapons(weapon);
    }

    void OnDestroyPlayer()
    {
        Release();
        Destroy(gameObject);
    }
}
