/*
 * Spins the object about its z axis at speed degrees per second, raising the angle when
 * isAnticlockwise and lowering it otherwise.
 */
using UnityEngine;

public class SelfRotation : MonoBehaviour
{
    public bool isAnticlockwise;
    public float speed;

    private void Update()
    {
        Vector3 euler = transform.rotation.eulerAngles;
        if (isAnticlockwise)
        {
            euler.z += speed * Time.deltaTime;
        }
        else
        {
            euler.z -= speed * Time.deltaTime;
        }
        transform.rotation = Quaternion.Euler(euler);
    }
}
