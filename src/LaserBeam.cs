/*
 * Instant beam along its right axis: StartLaser raycasts up to 100 units against the Default and
 * Terrain layers, stretches the line and box collider to the hit distance and places a pooled end
 * particle there. A coroutine then narrows the line to zero and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserBeam : DamageObject
{
    public GameObject endParticle;

    private LineRenderer laser;
    private float originWidth;
    private BoxCollider2D box;

    public float fadeSpeed = 5;


    public virtual void Awake()
    {
        laser = GetComponent<LineRenderer>();
        box = GetComponent<BoxCollider2D>();

        PoolManager.SharedInstance.CreateEntity(endParticle, 1);
    }

    public virtual void StartLaser()
    {
        originWidth = laser.widthMultiplier;
        UpdateLaserFX();

        StartCoroutine(HideLaser());
    }

    public void UpdateLaserFX()
    {
        LayerMask mask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain");

        float distance = 100;

        RaycastHit2D hit2D = Physics2D.Raycast(transform.position, transform.right, distance, mask);

        Vector2 endPoint = transform.position + transform.right * distance;
        if (hit2D)
        {
            distance = hit2D.distance;
            endPoint = hit2D.point;
        }

        // Point 1 is set in local x, so the line relies on local positions with point 0 at the
        // origin.
        laser.SetPosition(1, new Vector2(distance, 0));

        var size = box.size;
        size.x = distance;
        box.size = size;
        // Offsetting by half the length makes the box run from the emitter to the end point, e.g.
        // 6 units long and centred at x=3.
        box.offset = new Vector2(distance / 2f, 0);

        UpdateHitParticle(endPoint);
    }

    public virtual void UpdateHitParticle(Vector3 pos)
    {
        GameObject particle = PoolManager.SharedInstance.GetEntity(endParticle);
        particle.transform.position = pos;
    }

    protected IEnumerator HideLaser()
    {
        while (laser.widthMultiplier > 0)
        {
            // Each second removes fadeSpeed times the start width, so fadeSpeed 5 fades the beam
            // out in about 0.2 seconds.
            laser.widthMultiplier -= originWidth * Time.deltaTime * fadeSpeed;
            if (laser.widthMultiplier < 0)
                laser.widthMultiplier = 0;
            yield return null;
        }

        // Restoring the width before deactivating lets the pooled beam start at full width, which
        // StartLaser reads as originWidth.
        laser.widthMultiplier = originWidth;
        gameObject.SetActive(false);
    }
}
