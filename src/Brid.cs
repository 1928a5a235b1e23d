/*
 * Takes off when anything enters its trigger: turns off its collider so this happens once, loops
 * the "flying" animation, and flies 20 units straight away from the intruder over five seconds
 * before destroying itself.
 */
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class Brid : MonoBehaviour {
    SkeletonAnimation spine;

    private void Start() {
        spine = GetComponent<SkeletonAnimation>();
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        GetComponent<Collider2D>().enabled = false;
        spine.state.SetAnimation(0, "flying", true);
        Vector3 direc = (transform.position - collision.transform.position).normalized * 20;
        // Flipped when heading left, e.g. an intruder on the right gives negative x.
        spine.skeleton.FlipX = direc.x < 0;
        transform.DOMove(transform.position + direc, 5f).OnComplete(() => {
            Destroy(gameObject);
        });
    }
}
