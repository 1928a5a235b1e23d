/*
 * Trigger zone that changes the move speed of creatures inside it: entering applies changePercent,
 * leaving reverses the amount that was applied, and disabling the zone reverses it for every
 * creature still inside. Trigger colliders and objects with IgnoreSlowDown are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ChangeCreatureSpeed : MonoBehaviour
{
    public float changePercent;

    protected List<CreatureController> slowList;
    //CreatureController가 이동속도가 바뀌었을 경우 다른 값을 가질 수 있어서
    //되돌릴 때 바뀐 벨류를 사용해주기 위함
    protected Dictionary<CreatureController, float> slowValue; 

    private void OnEnable()
    {
        // Both collections are rebuilt on each enable, so after OnDisable has restored everyone
        // the zone starts empty.
        slowList = new List<CreatureController>();
        slowValue = new Dictionary<CreatureController, float>();
    }
    private void OnDisable()
    {
        for(int i = 0, size = slowList.Count; i < size; ++i)
        {
            CreatureController target = slowList[i];
            float changeValue = changePercent;
            // Falls back to changePercent only if no applied value was recorded.
            if (slowValue.ContainsKey(target))
            {
                changeValue = slowValue[target];
            }
            target.ChangeMoveSpeed(-changeValue);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Trigger colliders are skipped so only non-trigger bodies count, and the Contains check
        // below applies the change once per creature.
        if (collision.isTrigger || collision.GetComponent<IgnoreSlowDown>() != null ) {
            return;
        }
        CreatureController creature = collision.GetComponentInChildren<CreatureController>();
        if (creature == null || slowList.Contains(creature))
        {
            return;
        }
        // e.g. if changePercent is -30 and the creature applies only -20, -20 is stored and +20 is
        // added back on exit.
        float newValue = creature.ChangeMoveSpeed(changePercent);

        slowList.Add(creature);
        slowValue.Add(creature, newValue);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.isTrigger || collision.GetComponent<IgnoreSlowDown>() != null) {
            return;
        }
        CreatureController creature = collision.GetComponentInChildren<CreatureController>();
        if (creature == null || !slowList.Contains(creature))
        {
            return;
        }
        float changeValue = slowValue[creature];
        slowList.Remove(creature);
        slowValue.Remove(creature);
        creature.ChangeMoveSpeed(-changeValue);
    }
}
