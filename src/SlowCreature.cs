/*
 * Trigger zone that gives each solid collider's creature a slow buff built from changePercent and
 * a fixed 4 on entry. An optional second collider is re-enabled each time this object is enabled
 * and switched off once delayHideTime seconds have passed.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class SlowCreature : MonoBehaviour {

	public float changePercent;
	public Collider2D delayHideCollider;
	public float delayHideTime;

	private float timer;

	void OnTriggerEnter2D(Collider2D collision) {
		// Other triggers are skipped, so only solid bodies receive the slow.
		if(collision.isTrigger) {
			return;
		}
		CreatureController target = collision.GetComponentInChildren<CreatureController>();
		if(target != null) {
			BuffSlowDown buff = new BuffSlowDown(changePercent, 4f);
			target.AddBuff(buff);
		}
	}

	void OnEnable() {
		timer = 0;
		if(delayHideCollider != null) {
			delayHideCollider.enabled = true;
		}
	}

	void Update() {
		if(delayHideCollider == null) {
			return;
		}
		timer += Time.deltaTime;
		if(timer > delayHideTime) {
			delayHideCollider.enabled = false;
		}
	}
}
