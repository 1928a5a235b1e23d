/*
 * A breakable that, on break, also runs every BreakCallback on itself, destroys lockObject and
 * shows releaseObject, which stays hidden from Awake until then.
 */
using UnityEngine;

public class Cage : BreakableObject {
    public GameObject lockObject;
    public GameObject releaseObject;

    public override void Awake() {
        base.Awake();
        if (releaseObject != null) {
            releaseObject.SetActive(false);
        }
    }

    public override void Breaking(Vector2 force) {
        // base.Breaking only schedules Destroy, so GetComponents in BreakCallback still finds this
        // object's components.
        base.Breaking(force);
        BreakCallback();
        Destroy(lockObject);
        if (releaseObject != null) {
            releaseObject.SetActive(true);
        }
    }

    private void BreakCallback() {
        BreakCallback[] callbacks = GetComponents<BreakCallback>();
        foreach (BreakCallback callback in callbacks) {
            callback.OnBreak();
        }
    }
}
