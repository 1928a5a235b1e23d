/*
 * Same speed zone as its base, but enter and exit both skip creatures whose IsPlayer is true, so
 * only non-player creatures are changed; restoring on disable is inherited.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class ChangeEnemySpeed : ChangeCreatureSpeed {
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.isTrigger || collision.GetComponent<IgnoreSlowDown>() != null) {
            return;
        }
        CreatureController creature = collision.GetComponentInChildren<CreatureController>();
        // Players are never added to slowList, so the inherited OnDisable never touches them
        // either.
        if (creature == null || slowList.Contains(creature) || creature.IsPlayer) {
            return;
        }

        float newValue = creature.ChangeMoveSpeed(changePercent);

        slowList.Add(creature);
        slowValue.Add(creature, newValue);
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if (collision.isTrigger || collision.GetComponent<IgnoreSlowDown>() != null) {
            return;
        }
        CreatureController creature = collision.GetComponentInChildren<CreatureController>();

        if (creature == null || creature.IsPlayer || !slowList.Contains(creature)) {
            return;
        }

        float changeValue = slowValue[creature];
        slowList.Remove(creature);
        slowValue.Remove(creature);
        creature.ChangeMoveSpeed(-changeValue);
    }
}
