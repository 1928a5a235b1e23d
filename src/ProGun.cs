/*
 * Fills each slot with an item from GenerateLevelItem(0, true) shown through the slot's
 * CenterShow, then adds StaticY (isBaseParent, yOffset 1) and LootObject to it.
 */
using UnityEngine;
using NorbeVex;

public class ProGun : MonoBehaviour {
    public GameObject[] saleSlot;

    void Start()
    {
        for (int i = 0; i < saleSlot.Length; i++)
        {
            GameObject newItem = GameController.SharedInstance.GenerateLevelItem(0,true);
            saleSlot[i].GetComponent<CenterShow>().SetupShow(newItem.transform);

            StaticY staticY = newItem.AddComponent<StaticY>();
            staticY.isBaseParent = true;
            staticY.yOffset = 1;
            newItem.AddComponent<LootObject>();
        }
    }
}
