/*
 * Each time the object is enabled, plays the chosen animation once on track 0 and deactivates the
 * object when it completes.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class SpineAutoHide : MonoBehaviour
{
    [SpineAnimation]
    public string animationName = "";

    private void OnEnable()
    {
        TrackEntry track_entry = GetComponent<SkeletonAnimation>().state.SetAnimation(0, animationName, false);
        track_entry.Complete += (trackEntry) =>
        {
            gameObject.SetActive(false);
        };
    }
}
