/*
 * Staggers animation start. The Animator is disabled on Awake and re-enabled after a random delay
 * of 0 to 1 second, then this component removes itself. On Switch, iOS and Android, both the
 * Animator and this component are destroyed immediately.
 */
using UnityEngine;

public class RandomAnimator : MonoBehaviour
{
    Animator _animator;
    float timer;
    float randomTime;

    // Use this for initialization
    void Awake()
    {
        _animator = GetComponent<Animator>();
        if (Application.platform == RuntimePlatform.Switch || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Destroy(this);
            Destroy(_animator);

            return;
        }

        _animator.enabled = false;

        randomTime = Random.Range(0, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > randomTime)
        {
            _animator.enabled = true;
            Destroy(this);
        }
    }
}
