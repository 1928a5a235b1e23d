/*
 * Decoration that loops a Spine idle, optionally starting at a random point in the loop. Damage
 * plays shake once, and the Complete handler switches back to looping idle when shake finishes.
 */
using Spine;
using Spine.Unity;

using UnityEngine;

public class Trees : MonoBehaviour, IDamageable {

	SkeletonAnimation sk;
	public bool isRandomPlay = true;

	void Start() {
		sk = GetComponent<SkeletonAnimation>();
		sk.state.Complete += HandleComplete;
		if(isRandomPlay) {
			float percent = Random.Range(0.0f, 1.0f);
			sk.state.ClearTracks();
			var track = sk.state.SetAnimation(0, "idle", true);
			// Example: a 2-second idle with percent 0.25 starts at 0.5 seconds into the loop.
			track.trackTime = track.animationEnd * percent;
		}
	}

    public void Damage(DamageInfo damageInfo)
    {
		sk.state.SetAnimation(0, "shake", false);
    }

	private void HandleComplete(TrackEntry trackEntry) {
		if(trackEntry.animation.name.CompareTo("shake") == 0) {
			sk.state.SetAnimation(0, "idle", true);
		}
	}
}
