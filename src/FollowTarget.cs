/*
 * Each frame places this object at the target's position plus an offset; with no target set it
 * stays where it is.
 */
using UnityEngine;


public class FollowTarget : MonoBehaviour {
    private Transform target;
    private Vector3 offset;

    /// <summary>
    /// Leaving offset out resets any earlier offset to zero.
    /// </summary>
    public void SetTarget (Transform target, Vector3? offset = null) {
        this.target = target;
        if (offset != null) {
            this.offset = offset.Value;
        } else {
            this.offset = Vector3.zero;
        }
    }

    void Update() {
        if (target == null) {
            return;
        }
        transform.position = target.position + offset;
    }
}
