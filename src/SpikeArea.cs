/*
 * Spike trap whose coroutine loops forever from Start. It triggers SpikeOn on all child animators,
 * then enables the damage trap with a sound, holds for hideTime, and then triggers SpikeOff and
 * disables the trap with a sound. Start replaces actionSound with the SoundMod on this object.
 */
using UnityEngine;
using System.Collections;

public class SpikeArea : MonoBehaviour {
    public enum AreaDirection {
		Horizontal, 
		Vertical
	};
	private const float blockSize = 1.28f;
	public AreaDirection direction;
	public float attackTime = 5;
	public float hideTime = 2;
	public int length;
	public SoundMod actionSound;

	private Animator[] animators;
	private TrapSwitchDamage trap;

	void Start() {
		animators = GetComponentsInChildren<Animator>();
		trap = GetComponent<TrapSwitchDamage>();
		actionSound = GetComponent<SoundMod>();
		StartCoroutine(LoopAttack());
	}

	/// <summary>
	/// One cycle lasts attackTime + 0.5 + hideTime; the defaults 5 and 2 give 7.5 seconds.
	/// </summary>
	IEnumerator LoopAttack() {
		while(true) {
			yield return new WaitForSeconds(attackTime);
			for(int i = 0; i < animators.Length; ++i) {
				animators[i].SetTrigger("SpikeOn");
			}
			// Damage switches on 0.5 seconds after the SpikeOn trigger, not together with it.
			yield return new WaitForSeconds(0.5f);
			actionSound.Play();
			trap.IsEnable = true;
			yield return new WaitForSeconds(hideTime);
			for(int i = 0; i < animators.Length; ++i) {
				animators[i].SetTrigger("SpikeOff");
			}
			trap.IsEnable = false;
			actionSound.Play();
		}
	}
}
