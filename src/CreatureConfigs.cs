/*
 * Picks a weapon, HP value or item for the current game level from per-level arrays, clamping to
 * the last entry, and scales HP by difficulty.
 */
using UnityEngine;

public class CreatureConfigs : MonoBehaviour
{
    public GameObject[] weaponLevel;
    public float[] hpLevel;
    public GameObject[] itemLevel;
    public Weapon GetWeapon()
    {
        int level = (int)GameController.SharedInstance.currentLevel;

        // An empty array or a negative level yields null; a level past the end uses the last
        // entry, so with three prefabs level 5 takes index 2.
        if (weaponLevel.Length == 0 || level < 0)
        {
            return null;
        }
        int index = level;
        if (level > weaponLevel.Length - 1)
        {
            index = weaponLevel.Length - 1;
        }
        // A new instance is created on every call.
        GameObject weaponObj = Instantiate(weaponLevel[index]);
        return weaponObj.GetComponent<Weapon>();
    }

    public float GetHP()
    {
        int level = (int)GameController.SharedInstance.currentLevel;
        if (hpLevel.Length == 0 || level < 0)
        {
            return 0;
        }
        int index = level;
        if (level > hpLevel.Length - 1)
        {
            index = hpLevel.Length - 1;
        }
        float baseHP = hpLevel[index];
        int difficulty = GameController.SharedInstance.DifficultyLevel;
        // Difficulty -1 scales by 0.6 and 1 by 1.3, and any other value leaves HP as is: 200
        // becomes 120 or 260.
        if(difficulty == -1)
        {
            baseHP *= 0.6f;
        }
        else if(difficulty == 1)
        {
            baseHP *= 1.3f;
        }
        return baseHP;
    }

    public ActiveItem GetItem()
    {
        int level = (int)GameController.SharedInstance.currentLevel;

        if (itemLevel.Length == 0 || level < 0)
        {
            return null;
        }
        int index = level;
        if (level > itemLevel.Length - 1)
        {
            index = itemLevel.Length - 1;
        }
        GameObject itemObj = Instantiate(itemLevel[index]);
        return itemObj.GetComponent<ActiveItem>();
    }
}
