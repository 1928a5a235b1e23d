/*
 * Plays the same shake-and-darken hit feedback, but records local rotation and scale at Start and
 * snaps them back when each shake completes. When a hit kills a shake midway, the replacement
 * shake's completion still restores them, so rapid hits don't leave the object tilted or resized.
 * Position is not restored.
 */
using UnityEngine;
using DG.Tweening;
using Pathfinding;

public class HitShakeRecovery : MonoBehaviour, IDamageable {

    Quaternion preRotation;
    Vector3 preScale;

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
    void Start()
    {
        // This snapshot is taken only once. Any other change to rotation or scale is overwritten
        // when a shake finishes.
        preRotation = transform.localRotation;
        preScale = transform.localScale;

        sr = GetComponent<SpriteRenderer>();
        originColor = sr.color;
    }

    public void Damage(DamageInfo damageInfo)
    {
        if (shaker != null)
            shaker.Kill();
        shaker = transform.DOShakePosition(shakeDuration, positionStrength).OnComplete(() => {
            shaker = null;
        });

        if (rotationer != null)
            rotationer.Kill();
        rotationer = transform.DOShakeRotation(shakeDuration, rotationStrength).OnComplete(() => {
            transform.localRotation = preRotation;
            rotationer = null;
        });
        if (scaler != null)
            scaler.Kill();
        scaler = transform.DOShakeScale(shakeDuration, scaleStrength).OnComplete(() => {
            transform.localScale = preScale;
            scaler = null;
        });


        if (sr != null)
        {
            // For example, an original of (1,1,1) darkens to (0.8,0.8,0.8) for 0.1 seconds.
            Color hitColor = originColor - new Color(0.2f, 0.2f, 0.2f, 0);
            sr.DOColor(hitColor, .1f).OnComplete(() => {
                sr.DOColor(originColor, .1f);
            });
        }
    }
}
