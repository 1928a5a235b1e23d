/*
 * Each frame copies the main camera's x and y while keeping its own z.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    void Update()
    {
        Vector3 camPos=Camera.main.transform.position;
        transform.position= new Vector3(camPos.x,camPos.y,transform.position.z);
    }
}
