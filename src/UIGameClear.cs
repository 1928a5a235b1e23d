/*
 * Builds the game-clear screen when it starts: it pops the panel in, totals the players' money,
 * ends each player's run, and fills in the time, coin, kill and weapon icon displays. It then
 * grants achievements based on difficulty, the first player's character and team size. After two
 * seconds, any player's submit release returns to the basement.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using BlueprintReality.MagicaVoxel.Demos;
using DG.Tweening;

public class UIGameClear : UIBase
{
    public RectTransform panel;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI coinText;
	public TextMeshProUGUI enemyKillText;
    public Transform weaponList;
    public GameObject weaponIconPrefab;

    private float timer;

    private void Start()
    {
        panel.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // The panel grows from 0.1 to full scale over one second with an elastic ease.
        panel.DOScale(Vector3.one, 1).SetEase(Ease.OutElastic);

        var players = GameController.SharedInstance.players;
        var money = 0;
        for (int i = 0; i < players.Count; i++)
        {
            money += players[i].Money;
            // Each player's OnGameOver runs during the same pass that sums their money.
            players[i].OnGameOver();
        }

		int enemyKill = GameController.SharedInstance.enemyKillCount;
        float playedSecond = GameController.SharedInstance.playedTime;

        // 시간 셋팅
		int hour = (int)(playedSecond) / 3600;
		int minute = (int)(playedSecond % 3600) / 60;
		int seconds = (int)(playedSecond % 3600) % 60;
        timeText.text = string.Format("{0:00}:{1:00}<size=-140>:{2:00}</size>", hour, minute, seconds);
		// Pads to three digits, so 7 shows as 007.
		coinText.text = string.Format("{0:000}", money);
        enemyKillText.text = string.Format("{0:000}", enemyKill);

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
            // The rotation and scale are reset after parenting so the icons take the list's
            // layout.
            weaponGO.transform.localRotation = Quaternion.identity;
            weaponGO.transform.localScale = Vector3.one;

            var weaponIcon = weaponGO.GetComponent<Image>();
            weaponIcon.sprite = weaponSprites[i];

			Vector2 size = weaponSprites[i].textureRect.size;
            // Tall sprites are scaled down to a height of 90 and keep their aspect ratio; 120x180
            // becomes 60x90.
            if (size.y > 90)
            {
                size.x = size.x / (size.y / 90);
                size.y = 90;
            }
			weaponIcon.rectTransform.sizeDelta = size;
        }

        if (GameController.SharedInstance.DifficultyLevel == 0)
        {
            GameController.SharedInstance.MakeAchievement("clear_normal_mode");
        }
        else if (GameController.SharedInstance.DifficultyLevel == 1)
        {
			GameController.SharedInstance.MakeAchievement("clear_hard_mode");
        }

        // Only the first player's character decides the character achievement.
        if (players[0].characterIndex == 0)
        {
            GameController.SharedInstance.MakeAchievement("clear_alpha");
        }
        else if (players[0].characterIndex == 1)
        {
			GameController.SharedInstance.MakeAchievement("clear_ponpon");
        }
		else if (players[0].characterIndex == 2)
		{
			GameController.SharedInstance.MakeAchievement("clear_tokoroa");
		}
		else if (players[0].characterIndex == 3)
		{
			GameController.SharedInstance.MakeAchievement("clear_emy");
		}

		if (GameController.SharedInstance.teamSize == 2)
        {
			GameController.SharedInstance.MakeAchievement("clear_duo");
        }
    }

    public void Update()
    {
        timer += Time.deltaTime;
        // Input is ignored for the first two seconds so a held button cannot skip the screen.
        if (timer < 2)
        {
            return;
        }

        var players = ReInput.players.Players;
        for (int i = 0; i < players.Count; i++)
        {
            var player = ReInput.players.GetPlayer(i);
            // Any player can trigger the return, and it runs once for each player that releases
            // submit in the same frame.
            if (player.GetButtonUp("UISubmit"))
            {
                GameController.SharedInstance.BackToBasement();
            }
        }
    }
}
