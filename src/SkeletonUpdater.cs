using UnityEngine;

public class SkeletonUpdater : MonoBehaviour 
{
    Spine.Unity.SkeletonAnimation spine;

    float delta;
    float lastInterval;

    void Awake()
    {
        spine = GetComponent<Spine.Unity.SkeletonAnimation>();
        lastInterval = 0;
    }

    void Update()
    {
        //if Time has not stop
        if(Time.timeScale > 0)
        {
            return;
        }
        // A value of 0 means the animation has not run while paused yet, so the first paused frame
        // gets a delta of 0. lastInterval is never reset when time resumes, so the first frame of
        // a later pause gets a delta covering the whole time since the last paused frame.
        if(lastInterval == 0)
        {
            lastInterval = Time.realtimeSinceStartup;
        }
        float t = Time.realtimeSinceStartup;
        delta = t - lastInterval;
        lastInterval = t;
        spine.state.Update(delta);
    }
}
