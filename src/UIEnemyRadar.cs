/*
 * Fades in an off-screen enemy pointer after no enemy has been on camera for popupTime seconds,
 * and places and rotates it toward the nearest enemy. Show and hide share an isFading flag, so a
 * request that arrives during a fade is ignored. Scene loads reset the timer and hide both images
 * at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class UIEnemyRadar : MonoBehaviour
{
	public Image main;
    public Image indicator;
    public float popupTime = 6f;
	
    private float radarTimer;
    private bool isFading;

    /// <summary>
    /// White with zero alpha, so images become invisible without a tween.
    /// </summary>
    private Color hideColor = new Color(1, 1, 1, 0);

	// Use this for initialization
	void Start ()
    {
        radarTimer = 0;
        main.color = hideColor;
        indicator.color = hideColor;

        SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!GameController.SharedInstance.IsPlaying)
        {
            return;
        }

		bool isEnemyInCamera = GameController.SharedInstance.IsEnemyInCamera();
        if (isEnemyInCamera)
        {
            radarTimer = 0;
            HideIndicators();
            return;
        }

        // The timer only builds while no enemy is on camera; an enemy on camera resets it.
        radarTimer += Time.deltaTime;
        if (radarTimer < popupTime)
        {
			return;
        }

		Vector3 enemyDir = GameController.SharedInstance.GetNearestEnemyDirection();
        // A zero direction means there is no enemy to point at.
        if (enemyDir == Vector3.zero)
        {
            HideIndicators();
            return;
        }

		ShowIndicators();
		// The direction is scaled to UI units; for example, (1, 0) places the pointer at (600, 0).
		main.rectTransform.anchoredPosition = new Vector2(enemyDir.x, enemyDir.y) * 600;

		// The angle is in degrees from the +x axis, so (0, 1) gives 90.
		var rotation = Mathf.Atan2(enemyDir.y, enemyDir.x) * Mathf.Rad2Deg;
        indicator.rectTransform.rotation = Quaternion.AngleAxis(rotation, Vector3.forward);
	}

    private void ShowIndicators()
    {
        // Skips when already fully shown or while a fade is running, so tweens do not stack.
        if (main.color.a == 1.0f || isFading)
        {
            return;
        }

        isFading = true;
		indicator.DOFade(1, 0.5f);
        main.DOFade(1, 0.5f).OnComplete(()=>{
            isFading = false;
        });
    }

    private void HideIndicators()
    {
        if (main.color.a == 0.0f || isFading)
        {
            return;
        }

        isFading = true;
        // Hiding also restarts the countdown before the pointer can reappear.
        radarTimer = 0;
        indicator.DOFade(0, 0.5f);
        main.DOFade(0, 0.5f).OnComplete(()=>{
            isFading = false;
        });
    }

	private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
        radarTimer = 0;
        main.color = hideColor;
        indicator.color = hideColor;
	}
}
