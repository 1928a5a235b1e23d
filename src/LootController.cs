using UnityEngine;

/// <summary>
/// Holds the isFirstLoot flag, reached through SharedInstance.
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
                instance = new LootController();
            }
            return instance;
        }
    }


    public bool isFirstLoot = false;
}
