/*
 * Fills each sale slot with a new item from GenerateLevelItem(0, true), shown through the slot's
 * CenterShow and marked with SaleItem.
 */
using UnityEngine;
using NorbeVex;

public class GunShop : MonoBehaviour {
    public GameObject[] saleSlot;

    void Start()
    {
        for (int i = 0; i < saleSlot.Length; i++)
        {
            GameObject newItem = GameController.SharedInstance.GenerateLevelItem(0,true);
            saleSlot[i].GetComponent<CenterShow>().SetupShow(newItem.transform);

            newItem.AddComponent<SaleItem>();
        }
    }
}
