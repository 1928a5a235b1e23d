/*
 * Shows a boss health bar that shrinks with the boss's remaining health, hides while the game is
 * paused, and destroys itself on game over, boss death or any scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIBossHp : MonoBehaviour
{
    public Image hpBar;

    private BossController target;
    private Canvas curCanvas;
    private float hpWidthMax;

	// Use this for initialization
	void Start ()
    {
        curCanvas = GetComponent<Canvas>();
        SceneManager.sceneLoaded += OnChangeScene;
        // The bar's width at start is taken as its full-health width.
        hpWidthMax = hpBar.rectTransform.rect.width;
	}

	private void OnDestroy()
	{
        SceneManager.sceneLoaded -= OnChangeScene;
    }

    private void OnChangeScene(Scene arg0, LoadSceneMode arg1)
	{
        Destroy(gameObject);
    }

	/// <summary>
	/// Must be called before the first Update, since Update reads the target every frame.
	/// </summary>
	public void SetBoss(BossController boss)
    {
        target = boss;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (curCanvas.enabled != !GameController.SharedInstance.IsPausingGame)
        {
            curCanvas.enabled = !GameController.SharedInstance.IsPausingGame;
        }
        if (GameController.SharedInstance.IsGameOver)
        {
            Destroy(gameObject);
            return;
        }
        if (target.isDead)
        {
            Destroy(gameObject);
            return;
        }
        // For example, 25 of 100 health on a 400-wide bar gives 100; 10 of 100 gives 40, which is
        // raised to the floor of 80.
        float width = Mathf.Clamp(target.BossHP / target.BossHPMax * hpWidthMax, 80.0f, hpWidthMax);
        hpBar.rectTransform.sizeDelta = new Vector2(width, hpBar.rectTransform.rect.height);
	}
}
