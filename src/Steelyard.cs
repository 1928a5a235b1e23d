/*
 * Falling weight: DropDown activates it 20 units above the target and tweens it down over 0.6
 * seconds with a quintic ease-in. On landing it shakes the camera and places a pooled particle. It
 * then enables the damage trigger for 0.1 seconds before turning on the blocking collider. Awake
 * pre-creates one particle and turns both colliders off.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class Steelyard : MonoBehaviour {

	public GameObject dropParticle;
	public Collider2D dmgTrigger;
	public Collider2D blockCollider;

	void Awake() {		
		PoolManager.SharedInstance.CreateEntity(dropParticle, 1);
		dmgTrigger.enabled = false;
		blockCollider.enabled = false;
	}

	public void DropDown(Vector3 pos) {
		gameObject.SetActive(true);
		transform.position = pos + new Vector3(0, 20.0f, 0.0f);
		transform.DOMove(pos, 0.6f).SetEase(Ease.InQuint).OnComplete(delegate {
			ShakeCamera.ShakeRandom(this);
			var particle = PoolManager.SharedInstance.GetEntity(dropParticle);
			particle.transform.position = pos;
			StartCoroutine(DelayAOE());
		});
	}

	IEnumerator DelayAOE() {
		dmgTrigger.enabled = true;
		yield return new WaitForSeconds(0.1f);
		dmgTrigger.enabled = false;
		blockCollider.enabled = true;
	}
}
