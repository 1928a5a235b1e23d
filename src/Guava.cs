/*
 * Creature that carries hidden seed bombs, made in Awake, and scatters them once its death clip
 * ends; ActiveDamage switches its damage collider on and off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Guava : CreatureController
{
    public Collider2D DamageCollider;
    public GameObject seed;
    private List<GameObject> seedList;    

    private void Awake()
    {
        seedList = new List<GameObject>();
        // The integer Range excludes its upper bound, giving 7 to 12 seeds.
        int maxSeedNumber = UnityEngine.Random.Range(7, 13);
        for ( int i = 0; i < maxSeedNumber; i++ )
        {
            GameObject go = Instantiate(seed);
            go.transform.SetParent(transform);
            go.SetActive(false);
            seedList.Add(go);
        }
    }

    public void ActiveDamage( bool value )
    {
        DamageCollider.enabled = value;
    }

    protected override void DeadCallback()
    {
        base.DeadCallback();

        for ( int i = 0; i < seedList.Count; i++ )
        {
            seedList[i].SetActive(true);
            // Each seed lands up to 0.7 units to either side and up to 0.8 above the creature, is
            // detached so it stays active after the creature is deactivated, and fires away from
            // the body centre after a random delay of 0 to 2 seconds.
            Vector3 target = new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), UnityEngine.Random.Range(0f, 0.8f), 0) 
                + transform.position;
            seedList[i].transform.SetParent(null);
            seedList[i].transform.position = target;
            Bomb bomb = seedList[i].GetComponent<Bomb>();
            bomb.delay = UnityEngine.Random.Range(0f, 2f);
            bomb.Fire(target - creature.center.position);
        }
    }
}
