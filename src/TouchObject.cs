/*
 * Reacts to solid colliders only. On entry it breaks itself when touch-breaking is on and a
 * BreakableObject is present. On exit it fires the isTouched animator trigger, but only when the
 * animator defines that parameter.
 */
using UnityEngine;

public class TouchObject : MonoBehaviour {
	public bool isTouchBreak = true;

	public virtual void OnTriggerEnter2D(Collider2D targetCollider) {
		if(targetCollider.isTrigger) { return; }
		var breakable = GetComponent<BreakableObject>();
		if(isTouchBreak && breakable) {
			breakable.Breaking(Vector2.zero);
			return;
		}
	}

	public void OnTriggerExit2D(Collider2D targetCollider) {
		if(targetCollider.isTrigger) { return; }
		var animator = GetComponent<Animator>();
		if(animator != null && HasParameter(animator, "isTouched")) {
			animator.SetTrigger("isTouched");
		}
	}

	/// <summary>
	/// Linear scan by name over the animator's parameter list.
	/// </summary>
	bool HasParameter(Animator animator, string paramName) {	
        foreach (var param in animator.parameters) {
            if (param.name == paramName) return true;
        }
        return false;
    }
}
