/*
 * Shakes this object's local position whenever an OnShakeScreen notification arrives, registered
 * while the component is enabled. The notification data selects either a uniform or a directional
 * shake. The strength is halved when several players are alive and scaled by the global
 * ShakeVolume. Each shake ends by restoring the local position captured in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CameraShakeEffect : MonoBehaviour {
    public static float ShakeVolume = 1.0f;
    private Vector3 originLocalPos;

	// Use this for initialization
	void Start () {
        originLocalPos = transform.localPosition;
	}
	
    void OnEnable()
    {
        NotificationCenter.SharedInstance.AddObserver(this, "OnShakeScreen");
    }
    void OnDisable()
    {
       // Unregistering is skipped when the notification center no longer exists.
       if (NotificationCenter.SharedInstance != null)
       {
            NotificationCenter.SharedInstance.RemoveObserver(this, "OnShakeScreen");
       }
    }

    public void OnShakeScreen(NotificationCenter.Notification notification)
    {
        if (notification.data == null)
        {
            Debug.Log("[OnShakeScreen] Data is null.");
            return;
        }

        // Two or more live players halve the shake: strength 1 with ShakeVolume 1 becomes 0.5.
        float volume = 1.0f;
        List<PlayerController> players = GameController.SharedInstance.GetLivePlayer() ;
        if (players.Count>1)
        {
            volume = 0.5f;
        }
        float shakeTime = (float)notification.data["SHAKE_TIME"];
        int shakeVibrato = (int)notification.data["SHAKE_VIBRATO"];

        // A null SHAKE_STRENGTH selects the directional shake, which uses SHAKE_DIRECTION as
        // per-axis strength and zero randomness.
        if (notification.data["SHAKE_STRENGTH"] != null)
        {
            float shakeStrength = (float)notification.data["SHAKE_STRENGTH"]*volume*ShakeVolume;
            float shakeRandomness = (float)notification.data["SHAKE_RANDOMNESS"];
            transform.DOShakePosition(shakeTime,
                    shakeStrength,
                    shakeVibrato,
                    shakeRandomness).OnComplete(()=>{
                        transform.localPosition = originLocalPos;
                    });
        }
        else
        {
            Vector3 shakeDirection =((Vector3)notification.data["SHAKE_DIRECTION"])*volume*ShakeVolume;
            transform.DOShakePosition(shakeTime,
                    shakeDirection,
                    shakeVibrato,
                    0).OnComplete(()=>{
                        transform.localPosition = originLocalPos;
                    });
        }

    }

}
