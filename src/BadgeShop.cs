/*
 * Fills each sale slot with a random gadget instance, drawn without replacement from a copy of
 * gadgetList so no two slots repeat a gadget, hands it to the slot's CenterShow and adds SaleItem.
 */
using System.Collections.Generic;
using UnityEngine;
using NorbeVex;

public class BadgeShop : MonoBehaviour {

    public GameObject[] gadgetList;
    public GameObject[] saleSlot;

    void Start()
    {
        List<GameObject> itemPool = new List<GameObject>();
        itemPool.AddRange(gadgetList);
        for (int i = 0; i < saleSlot.Length; i++)
        {
            int itemIdx = Random.Range(0, itemPool.Count);
            GameObject newItem = GameObject.Instantiate(itemPool[itemIdx]);
            itemPool.RemoveAt(itemIdx);

            saleSlot[i].GetComponent<CenterShow>().SetupShow(newItem.transform);
            newItem.AddComponent<SaleItem>();
        }
    }
}
