/*
 * Drives the game-over screen. While enabled it mutes the ambient mixer volume, and destroying it
 * closes the death camera, stops the music and clears UI selection. Setup fills in the stats,
 * weapon icons and one death figure per player. Gamepad navigation starts only after
 * StartSelection has been called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Audio;
using TMPro;
using Rewired;
using BlueprintReality.MagicaVoxel.Demos;

public class UIGameOver : UIBase
{
	public TextMeshProUGUI timeText;
	public TextMeshProUGUI coinText;
	public TextMeshProUGUI enemyKillText;
	public Transform weaponList;
	public GameObject weaponIconPrefab;
    public AudioClip bgm;

    public Button[] buttons;

    public RectTransform[] spotPosition;
    public RectTransform singleSpotPosition;
    public GameObject deathSpotPrefab;

    public AudioMixer mixer;

    private bool isStartSelection;

    protected override void OnEnable()
	{
		base.OnEnable();

        isStartSelection = false;
        // -80 dB on the exposed mixer parameter silences ambient sound until OnDisable sets it
        // back to 0.
        mixer.SetFloat("AmbientVolume", -80);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		mixer.SetFloat("AmbientVolume", 0);
	}

	private void OnDestroy()
	{
		// Each singleton is checked first because it may already be gone when this object is
		// destroyed.
		if (GameController.SharedInstance != null)
        {
            GameController.SharedInstance.deadCamera.Close();
        }
        if (BGMManager.SharedInstance != null)
        {
            BGMManager.SharedInstance.StopBGM();
        }

		if (EventSystem.current != null)
        {
			EventSystem.current.SetSelectedGameObject(null);
        }
	}

	void Update()
    {
		if (!isStartSelection)
        {
            return;
        }

		var players = ReInput.players.Players;

        bool haveAxis = false;
		for (int i = 0; i < players.Count; i++)
		{
			var player = ReInput.players.GetPlayer(i);
            if (Mathf.Abs(player.GetAxis("UIVertical")) > 0.5)
            {
                haveAxis = true;
            }
        }

		// When a player pushes vertically past 0.5 and nothing is selected, the first button gets
		// focus so gamepad navigation has a starting point.
		if (haveAxis && EventSystem.current.currentSelectedGameObject == null)
        {
			EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
        }
    }

    public void Setup(float time, int coin, int kill, List<PlayerController> players)
    {
        // Same split as the clear screen; for example, 125 seconds becomes 00:02 with a smaller
        // :05.
        int hour = (int)(time) / 3600;
        int minute = (int)(time % 3600) / 60;
        int seconds = (int)(time % 3600) % 60;
        timeText.text = string.Format("{0:00}:{1:00}<size=-140>:{2:00}</size>", hour, minute, seconds);
        coinText.text = string.Format("{0:000}", coin);
        enemyKillText.text = string.Format("{0:000}", kill);

        // 무기 리스트 셋팅
        var weaponSprites = new List<Sprite>();
        for (int i = 0; i < players.Count; i++)
        {
            weaponSprites.AddRange(players[i].GetWeaponList());
        }

        for (int i = 0; i < weaponSprites.Count; i++)
        {
            var weaponGO = Instantiate(weaponIconPrefab);
            weaponGO.transform.SetParent(weaponList);
            weaponGO.transform.localRotation = Quaternion.identity;
            weaponGO.transform.localScale = Vector3.one;

            var weaponIcon = weaponGO.GetComponent<Image>();
            weaponIcon.sprite = weaponSprites[i];

            Vector2 size = weaponSprites[i].textureRect.size;
            // Caps the icon height at 90 and keeps the aspect ratio; for example, 90x180 becomes
            // 45x90.
            if (size.y > 90)
            {
                size.x = size.x / (size.y / 90);
                size.y = 90;
            }
            weaponIcon.rectTransform.sizeDelta = size;
        }

        // 각 플레이어들의 죽은 모습 셋팅
		for (int i = 0; i < players.Count; i++)
        {
            var player = players[i];
            var deathSpot = Instantiate(deathSpotPrefab);
            var ui = deathSpot.GetComponent<UIPlayerDeath>();
            ui.SetPlayer(player.characterIndex);

            // A player index with no matching spot falls back to spot 0.
            int spotIndex = player.playerIndex;
            if (spotIndex > spotPosition.Length - 1)
            {
                spotIndex = 0;
            }

            // A lone player uses the dedicated single spot instead of the indexed spots.
            if (players.Count == 1)
            {
                deathSpot.transform.SetParent(singleSpotPosition.transform);
            }
            else
            {
                deathSpot.transform.SetParent(spotPosition[spotIndex].transform);
            }
            // Zero position and unit scale put the figure exactly on its spot's anchor.
            deathSpot.transform.localPosition = Vector3.zero;
            deathSpot.transform.localScale = Vector3.one;
        }
	}

	public void RestartGame()
	{
        // Always restarts at the forest level.
        GameController.SharedInstance.RestartGame(LevelType.Forest);
	}

	public void BackToBasement()
    {
        GameController.SharedInstance.BackToBasement();
    }

    public void PlayGameOverBGM()
    {
        BGMManager.SharedInstance.PlayBGM(bgm);
    }

    /// <summary>
    /// Lets Update begin giving gamepad focus to the buttons.
    /// </summary>
    public void StartSelection()
    {
        isStartSelection = true;
    }
}
