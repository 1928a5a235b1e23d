/*
 * Spawns a one-shot splatter of pooled blood sprites, tinted with the particle system's start
 * color, `time` seconds after the object is enabled.
 */
using UnityEngine;

public class BloodStains : MonoBehaviour
{
    public float time;
    private Color32 bloodColor;
    private float timer;

    public int minDrop = 2;
    public int maxDrop = 4;

    public float minScale = 1;
    public float maxScale = 1.2f;

    public float minRotation = -90;
    public float maxRotation = 90;

    public float radius = 0.4f;
    public GameObject targetObject;

    void Start()
    {
        bloodColor=GetComponent<ParticleSystem>().main.startColor.color;
        // Pre-creates 20 pooled instances of the stain prefab.
        PoolManager.SharedInstance.CreateEntity(targetObject, 20);
    }

    private void OnEnable()
    {
        // Resetting here lets a pooled, re-enabled effect splatter again.
        timer = 0;
    }

    void Update()
    {
        // Once timer passes time this check fails, so DropBlood runs only once per enable.
        if (timer <= time)
        {
            timer += Time.deltaTime;
            if (timer > time)
            {
                DropBlood();
            }
        }
    }

    void DropBlood()
    {
        // The integer Range excludes its upper bound, so the defaults give 2 or 3 stains.
        int dropCount = Random.Range(minDrop, maxDrop);
        for (int i = 0; i < dropCount; i++)
        {
            GameObject blood=PoolManager.SharedInstance.GetEntity(targetObject);
            blood.transform.position = transform.position;
            blood.GetComponent<SpriteRenderer>().color = bloodColor;
            blood.transform.localScale = Vector3.one * Random.Range(minScale, maxScale);
            blood.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(minRotation, maxRotation));
            // Each stain lands at a random point in a square of half-width radius around the
            // object, with scale and z-rotation randomized within their ranges.
            Vector3 randomOffset = new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
            blood.transform.position = randomOffset + transform.position;
        }
    }

}
