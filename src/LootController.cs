using UnityEngine;

/// <summary>
/// Holds the isFirstLoot flag, reached through SharedInstance, which creates its own GameObject that
/// lives across scene loads.
/// </summary>
public class LootController : MonoBehaviour
{

    static LootController instance = null;
    public static LootController SharedInstance
    {
        get
        {
            if (instance == null)
            {
                var newObj = new GameObject("LootController");
                DontDestroyOnLoad(newObj);
                instance = newObj.AddComponent<LootController>();
            }
            return instance;
        }
    }


    public bool isFirstLoot = false;
}
