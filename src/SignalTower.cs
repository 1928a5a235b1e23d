/*
 * Decoration that loops a Spine idle, optionally starting at a random point so several copies are
 * out of step, and on damage plays the one-shot hited animation with idle queued after it.
 */
using Spine.Unity;

using UnityEngine;

public class SignalTower : MonoBehaviour, IDamageable {

	SkeletonAnimation sk;
	public bool isRandomPlay = true;

	void Start() {
		sk = GetComponent<SkeletonAnimation>();
		if(isRandomPlay) {
			float percent = Random.Range(0.0f, 1.0f);
			sk.state.ClearTracks();
			var track = sk.state.SetAnimation(0, "idle", true);
			track.trackTime = track.animationEnd * percent;
		}
	}

    public void Damage(DamageInfo damageInfo)
    {
		sk.state.SetAnimation(0, "hited", false);
		sk.state.AddAnimation(0, "idle", true, 0);
    }
}
