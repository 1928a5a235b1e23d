/*
 * Lets the Animator play its current layer-0 clip for that clip's length, then destroys both the
 * Animator and this component. Start fails if layer 0 has no clip playing.
 */
using UnityEngine;
using System.Collections;

public class ReduiceAnimator : MonoBehaviour {

    Animator _animator;
    float time;

    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>();

        AnimatorClipInfo[] clipInfo = _animator.GetCurrentAnimatorClipInfo(0);
        time = clipInfo[0].clip.length;

        StartCoroutine(DelayDestroy());
    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(time);
        Destroy(this);
        Destroy(_animator);
    }

}
