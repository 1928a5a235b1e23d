/*
 * Reveals a building's interior while a player is in its trigger. A player staying with local y
 * above zero hides the ceiling and shows hideList. A player exiting with local y below zero
 * restores the ceiling, hides hideList and fires the GetOut animator trigger.
 */
using UnityEngine;

public class IndoorBuilding : MonoBehaviour
{

    public GameObject ceiling;
    public GameObject[] hideList;

    public void OnTriggerStay2D(Collider2D sender)
    {
        PlayerController player = sender.GetComponentInChildren<PlayerController>();
        if (player != null) {
            // Judgement if playe is in the front of this building.
            if (transform.InverseTransformPoint(player.transform.position).y > 0) {
                // Checking the ceiling's state makes the swap happen once per entry instead of on
                // every physics step the player stays.
                if (ceiling.activeInHierarchy)
                {
                    ceiling.SetActive(false);
                    for (int i = 0; i < hideList.Length; i++)
                    {
                        hideList[i].SetActive(true);
                    }
                }
            }
        }
    }

    public void OnTriggerExit2D(Collider2D sender)
    {
        PlayerController player = sender.GetComponentInChildren<PlayerController>();
        if (player != null)
        {
            // Judgement if playe is in the front of this building.
            if (transform.InverseTransformPoint(player.transform.position).y < 0)
            {
                if (!ceiling.activeInHierarchy)
                {
                    ceiling.SetActive(true);
                    for (int i = 0; i < hideList.Length; i++)
                    {
                        hideList[i].SetActive(false);
                    }

                    GetComponent<Animator>().SetTrigger("GetOut");
                }
            }
        }
    }
}
