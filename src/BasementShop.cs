/*
 * Shows the basement shop stage matching a level read from save data under key's name, and places
 * or hides the npc for that stage.
 */
using UnityEngine;

public class BasementShop : MonoBehaviour {
    public SCSaveData.DataKey key;
    public GameObject[] shopLevels;
    public GameObject npc;
    public Transform[] npcPosition;

    private void Awake()
    {
        RefreshShop();
    }


    public void RefreshShop()
    {
        int lv = SCSaveData.SharedInstance.GetInt(key.ToString(),0);
        // Levels past the end clamp to the last stage: with three stages, a saved 5 shows index 2.
        if (lv>shopLevels.Length-1)
        {
            lv = shopLevels.Length-1;
        }
        for (int i = 0; i < shopLevels.Length; i++)
        {
            shopLevels[i].SetActive(false);
        }
        shopLevels[lv].SetActive(true);
        // A null npcPosition entry means that stage has no npc, so it is hidden.
        if (npcPosition[lv]==null)
        {
            npc.SetActive(false);
        }
        else
        {
            npc.SetActive(true);
            npc.transform.position = npcPosition[lv].position;
        }
    }

}
