/*
 * Test panel that spawns loot by numeric id. SharedInstance lazily clones the panel prefab from
 * Resources and keeps it across scene loads. Pop shows or hides it, and CreateItem drops the
 * generated loot at the tagged player, or at the world origin if none is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class PCTestPanel : MonoBehaviour 
{
    static PCTestPanel instance;

    public InputField input;

    public static PCTestPanel SharedInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefab/UI/PCTestPanel");
                GameObject copy = GameObject.Instantiate(prefab);
                DontDestroyOnLoad(copy);
                instance = copy.GetComponent<PCTestPanel>();
            }
            return instance;
        }
    }

    public void Pop()
    {
        // Acts on the shared instance, not necessarily the component it is called on.
        instance.gameObject.SetActive(!instance.gameObject.activeInHierarchy);
    }

    public void CreateItem()
    {
        // Text that is not an integer throws FormatException here, so no loot is made.
        int id = int.Parse(input.text);
        Vector3 spawnPos = Vector3.zero;
        // Uses the first object found with the Player tag.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if(player != null)
        {
            spawnPos = player.transform.position;
        }
        GameObject go = GameController.SharedInstance.GenerateLoot(id);
        go.transform.position = spawnPos;
        go.AddComponent<LootObject>();
    }
}
