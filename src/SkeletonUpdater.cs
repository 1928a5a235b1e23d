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
            lastInterval = 0;
            return;
        }
        // A value of 0 means the animation has not run in this pause yet, so the first paused frame
        // gets a delta of 0; lastInterval is reset whenever time runs.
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
