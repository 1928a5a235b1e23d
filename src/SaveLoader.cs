/*
 * Shows successGO if the saved integer under this key is above zero, and failGO otherwise; either
 * object may be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveLoader : MonoBehaviour
{

    public SCSaveData.DataKey saveKey;
    public GameObject successGO;
    public GameObject failGO;

    void Start()
    {
        bool isCompleted = false;
        // The enum value's name is the storage key, and a missing value counts as 0.
        int storedValue = SCSaveData.SharedInstance.GetInt(saveKey.ToString(), 0);
        if (storedValue > 0)
        {
            isCompleted = true;
        }

        if (successGO != null)
        {
            successGO.SetActive(isCompleted);
        }

        if (failGO != null)
        {
            failGO.SetActive(!isCompleted);
        }
    }
}
