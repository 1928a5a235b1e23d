/*
 * Popup that shows a weapon's name, damage bars, crit bars and, for ranged weapons, ammo. It
 * scales in with a bounce and a pop sound each time it is enabled.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelWeaponInfo : MonoBehaviour
{
    public Transform[] damageBar;
    public Transform[] cirtBar;

    public Localize weaponName;

    public TextMeshProUGUI ammoInfo;

    public AudioSource popSound;

    public void SetRangedInfo(string nameTerm,float damage,float crit,int bullet,int ammo)
    {
        ShowBar(damage, crit);
        weaponName.Term = nameTerm;
        // The text reads ammo first, then bullet, with the values PanelUIManager passes from
        // ammo_remains and bullet_remains.
        ammoInfo.SetText(ammo.ToString() + " / " + bullet.ToString());
    }

    public void SetMeleeInfo(string nameTerm, float damage, float crit)
    {
        weaponName.Term = nameTerm;
        ShowBar(damage, crit);
    }

    void ShowBar(float damage,float crit)
    {
        for (int i = 0; i < damageBar.Length; i++)
        {
            damageBar[i].gameObject.SetActive(false);
        }
        // One bar for each 5 damage, rounded up and capped at the bars available. For example, 12
        // gives ceil(2.4) = 3. A value of 0 or less shows none.
        int damageCount = Mathf.CeilToInt(damage / 5);
        damageCount = damageCount <= damageBar.Length ? damageCount : damageBar.Length;
        for (int i = 0; i < damageCount; i++)
        {
            damageBar[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < cirtBar.Length; i++)
        {
            cirtBar[i].gameObject.SetActive(false);
        }
        // One bar for each 0.1 crit, rounded down; for example, 0.25 gives 2.
        int critCount = Mathf.FloorToInt(crit / 0.1f);
        critCount = critCount <= cirtBar.Length ? critCount : cirtBar.Length;
        for (int i = 0; i < critCount; i++)
        {
            cirtBar[i].gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
        transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        // The target scale of 0.01 suits a world-space canvas; the bounce starts from a tenth of
        // it.
        transform.DOScale(new Vector3(0.01f, 0.01f, 0.01f), 0.3f).SetEase(Ease.OutBounce);
        popSound.Play();
    }
}
