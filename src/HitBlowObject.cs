/*
 * Destroys the object when it is damaged. Before that, it places a pooled BlowFragment with the
 * original sprite, position and world scale, sends it along the damage force, and plays the
 * SoundMod if one exists.
 */
using UnityEngine;

public class HitBlowObject : MonoBehaviour, IDamageable {

	Sprite baseSprite;
    SoundMod soundMod;

    // Use this for initialization
    void Start () {
		// Captured at Start, so the fragment shows the starting sprite even if the renderer's
		// sprite changes later.
		baseSprite = GetComponent<SpriteRenderer>().sprite;
        soundMod = GetComponent<SoundMod>();
    }
	
	virtual public void Damage(DamageInfo damageInfo) {
		BlowAway(damageInfo.force);
	}

	void BlowAway(Vector2 direction){
		if (baseSprite != null) {
			var fragment = PoolManager.SharedInstance.GetEntity ("BlowFragment");
			fragment.GetComponent<SpriteRenderer> ().sprite = baseSprite;
			fragment.transform.position = transform.position;
			fragment.transform.localScale = transform.lossyScale;
			fragment.GetComponent<DropObject> ().SetDirection (direction);
		}

        if (soundMod != null)
            soundMod.Play();

		Destroy (gameObject);
	}
}
