/*
 * A thrown bomb that explodes when its flight ends, either at once or delay seconds after landing;
 * End creates the explosion and destroys the bomb.
 */
using UnityEngine;

public class Bomb : DropObject
{
    public ExplosionCreater explosion;
    public float delay;

    private float timer;
    private bool delayStart;

    public override void Finish ()
    {
        base.Finish();
        // A delay of 0 or less explodes immediately on landing.
        if (delay > 0f)
        {
            timer = 0;
            delayStart = true;
        }
        else
        {
            End();
        }
    }

    public void Fire(Vector3 direction)
    {
        SetDirection(direction);
    }
    void Update () {
        // Counting only starts after Finish sets delayStart.
        if (!delayStart)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer > delay)
        {
            End();
        }
    }

    void End()
    {
        explosion.Create();
        Destroy(gameObject);
    }
}
