/*
 * Builds a random number of bomb copies as inactive children when it wakes. On Create it detaches
 * each one, scatters it to a random point around and above the creator, and fires it after a
 * random delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombCreater : MonoBehaviour, IEntityCreater
{
    public GameObject bomb;

    private List<GameObject> bombList;

    public int minAmount = 3;
    public int maxAmount = 6;
    
    private void Awake()
    {
        bombList = new List<GameObject>();

        // The int overload of Random.Range excludes the upper bound, so the defaults give 3 to 5
        // bombs.
        int amount = Random.Range(minAmount, maxAmount);
        for (int i = 0; i < amount; i++)
        {
            GameObject b = GameObject.Instantiate(bomb);
            b.transform.SetParent(transform);
            b.SetActive(false);
            bombList.Add(b);
        }
    }

    public void Create(int ownerID = 0)
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            bombList[i].SetActive(true);

            // Offsets run from -0.7 to 0.7 in x and 0 to 0.8 in y, so bombs start level with or
            // above the creator.
            Vector3 targetPos = new Vector3(Random.Range(-0.7f, 0.7f), Random.Range(0.0f, 0.8f), 0) + this.transform.position;
            bombList[i].transform.SetParent(null);
            bombList[i].transform.position = targetPos;

            Bomb b = bombList[i].GetComponent<Bomb>();
            b.delay = UnityEngine.Random.Range(0, 1f);
            // Fire is passed the bomb's offset from the creator as its direction, so each bomb is
            // aimed away from the creator's centre.
            b.Fire(targetPos - this.transform.position);
        }
    }
}
