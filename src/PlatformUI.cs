/*
 * Shows the ps object on PS4 and the steam object on every other platform, once at Start.
 */
using UnityEngine;

public class PlatformUI : MonoBehaviour
{
    public GameObject ps;
    public GameObject steam;

    void Start()
    {
        //PS4
        if(Application.platform == RuntimePlatform.PS4)
        {
            ps.SetActive(true);
            steam.SetActive(false);
        }
        else
        {
            ps.SetActive(false);
            steam.SetActive(true);
        }
    }

}
