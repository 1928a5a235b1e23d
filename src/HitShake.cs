/*
 * Gives DOTween hit feedback: each hit restarts position, rotation and scale shakes and briefly
 * darkens the sprite before fading back.
 */
using UnityEngine;
using DG.Tweening;
using Pathfinding;

public class HitShake : MonoBehaviour, IDamageable {

	SpriteRenderer sr;
	public Vector3 positionStrength = new Vector3(0, 0, 0);
	public Vector3 rotationStrength = new Vector3(0, 0, 0);
	public Vector3 scaleStrength = new Vector3(0.1f, 0.1f, 0);
	public float shakeDuration = 0.1f;
	Tweener shaker;
	Tweener rotationer;
	Tweener scaler;
	Color originColor;

    // Use this for initialization
    void Start () {
		sr = GetComponent<SpriteRenderer> ();
		// Captured once, so overlapping hits always fade back to the true original color instead
		// of an already darkened one.
		originColor = sr.color;
	}
	
	public void Damage(DamageInfo damageInfo) {
		// Killing the running shake before starting a new one keeps rapid hits from stacking
		// tweens on the same transform. The OnComplete clears the handle once the shake ends.
		if (shaker != null)
			shaker.Kill ();
		shaker = transform.DOShakePosition (shakeDuration, positionStrength).OnComplete(() => {
			shaker = null;
		});

		if (rotationer != null)
			rotationer.Kill ();
		rotationer = transform.DOShakeRotation (shakeDuration, rotationStrength).OnComplete(() => {
			rotationer = null;
		});
        if (scaler != null)
            scaler.Kill();
        scaler = transform.DOShakeScale (shakeDuration, scaleStrength).OnComplete (() => {
			scaler = null;
		});


		if (sr != null) {
            // Subtracts 0.2 from each RGB channel and leaves alpha unchanged; for example, white
            // (1,1,1) becomes (0.8,0.8,0.8).
            Color hitColor = originColor - new Color(0.2f, 0.2f, 0.2f, 0);
            sr.DOColor(hitColor, .1f).OnComplete(() => {
				sr.DOColor(originColor, .1f);
			});
		}
    }
}
