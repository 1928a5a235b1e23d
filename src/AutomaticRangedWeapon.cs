/*
 * Ranged weapon that can fire multi-shot bursts and vary accuracy within an attack. When
 * bulletPerAttack is above one, a coroutine fires amount shots spaced by bulletInterval, and
 * CanAttack stays false until it finishes. With dynamic accuracy, BeginAttack sets accuracy to
 * startAccuracy, each shot adds accuracyIncrease up to the inspector value, and EndAttack restores
 * that value.
 */
using UnityEngine;
using System.Collections;

public class AutomaticRangedWeapon : RangedWeapon {

	public float bulletInterval;

	public bool isDynamicAccuracy;
	public float startAccuracy;	
	public float accuracyIncrease;
	/// <summary>
	/// Cap taken from the inspector accuracy in Start, before any attack changes it.
	/// </summary>
	private float accuracyLimited;

	public int bulletPerAttack = 1;
	private int amount;
	private bool isFireFinished = true;

	public override void Start() {
		base.Start();
		if(isDynamicAccuracy) {
			accuracyLimited = accuracy;
		}
	}

	public override bool CanAttack()
    {
        return isFireFinished && base.CanAttack();
    }

	public override void BeginAttack()
	{
		base.BeginAttack();
		if(isDynamicAccuracy) {
			accuracy = startAccuracy;
		}
	}

	public override void Attack(float base_crit, Vector2 direction) {
		BaseAttack(base_crit);
		// Shots are capped by remaining bullets: with 2 bullets left and bulletPerAttack 3, the
		// burst fires 2.
		amount = bullet_remains <= bulletPerAttack ? bullet_remains : bulletPerAttack;
		if(bulletPerAttack > 1) {
			StartCoroutine(FireDelay(direction));
		} else {
			Fire(direction);
		}
	}

	IEnumerator FireDelay(Vector2 direction) {
		isFireFinished = false;
		for(int i = 0; i < amount; ++i) {
			Fire(direction);
			yield return new WaitForSeconds(bulletInterval);
		}
		isFireFinished = true;
	}

	protected override void Fire(Vector2 direction) {
		base.Fire(direction);
		if(isDynamicAccuracy) {
			accuracy += accuracyIncrease;
			if(accuracy > accuracyLimited) {
				accuracy = accuracyLimited;
			}
		}
	}

	public override void EndAttack(){
		base.EndAttack();
		if(isDynamicAccuracy) {
			accuracy = accuracyLimited;			
		}
	}

}
