/*
 * Loads item and weapon tables from CSV text assets in Resources and maps item ids to prefab
 * paths. Ranged and melee weapons share one list, so GetItemPath sends any weapon id to
 * Prefab/Weapon and other known ids to Prefab/Item. GetLevelLoot draws a random entry whose loot
 * level fits the requested level.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDataManager
{
    public ItemDataManager()
    {
        itemIDList = new List<ItemInfo>();
        weaponIDList = new List<ItemInfo>();

        LoadItem("Configs/Item", ref itemIDList);
        LoadItem("Configs/RangedWeapon", ref weaponIDList);
        LoadItem("Configs/MeleeWeapon", ref weaponIDList);
    }

    public string GetItemPath(int id)
    {
        string path = null;

        // Weapons are checked first, so an id in both lists resolves to the weapon folder; an
        // unknown id gives null.
        if (IsContainItem(weaponIDList, id))
        {
            path = "Prefab/Weapon/" + GetItemKey(weaponIDList, id);
        }
        else if (IsContainItem(itemIDList, id))
        {
            path = "Prefab/Item/" + GetItemKey(itemIDList, id);
        }

        return path;
    }
    public string GetLevelLoot(int lootLevel, bool isWeapon)
    {
        List<ItemInfo> validList = itemIDList;
        if (isWeapon)
        {
            validList = weaponIDList;
        }

        List<ItemInfo> itemList = new List<ItemInfo>();

        foreach (ItemInfo itemInfo in validList)
        {
            // Level 0 takes only level-1 entries, levels above 5 take only level-5 entries, and
            // others take entries within one level, so 3 accepts 2, 3 and 4. Level-99 entries join
            // every pool. The pool must not be empty when indexed.
            if (lootLevel == 0)
            {
                if (itemInfo.lootLevel == 1)
                {
                    itemList.Add(itemInfo);
                }
            }
            else if (lootLevel > 5)
            {
                if (itemInfo.lootLevel == 5)
                {
                    itemList.Add(itemInfo);
                }
            }
            else if (itemInfo.lootLevel >= (lootLevel - 1) && itemInfo.lootLevel <= (lootLevel + 1))
            {
                itemList.Add(itemInfo);
            }


            if (itemInfo.lootLevel == 99)
            {
                itemList.Add(itemInfo);
            }

        }

        int randomIndex = UnityEngine.Random.Range(0, itemList.Count);
        return GetItemPath(itemList[randomIndex].id);
    }

    List<ItemInfo> itemIDList;
    List<ItemInfo> weaponIDList;

    /// <summary>
    /// Row 0 is skipped as a header. Column 0 holds the id, column 1 the key and the last column
    /// the loot level. Rows at level 0 are dropped, so they never appear in lookups or loot draws.
    /// </summary>
    void LoadItem(string csvPath, ref List<ItemInfo> idList)
    {
        TextAsset csv = (TextAsset)Resources.Load(csvPath);
        string[][] grid = CSVReader.LoadCSV(csv.text);

        for (int i = 1; i < grid.Length; i++)
        {
            int id = int.Parse(grid[i][0]);
            string key = grid[i][1];
            int lootLevel = int.Parse(grid[i][grid[i].Length - 1]);

            if (lootLevel == 0)
                continue;
            ItemInfo itemInfo = new ItemInfo(id, lootLevel, key);

            idList.Add(itemInfo);
        }
    }
    bool IsContainItem(List<ItemInfo> list, int id)
    {
        foreach (ItemInfo itemInfo in list)
        {
            if (itemInfo.id == id)
            {
                return true;
            }
        }
        return false;
    }
    string GetItemKey(List<ItemInfo> list, int id)
    {
        foreach (ItemInfo itemInfo in list)
        {
            if (itemInfo.id == id)
            {
                return itemInfo.key;
            }
        }
        return string.Empty;
    }



    class ItemInfo
    {
        public int id;
        public int lootLevel;
        public string key;

        public ItemInfo(int id, int lootLevel, string key)
        {
            this.id = id;
            this.lootLevel = lootLevel;
            this.key = key;
        }
    }
}
