/*
 * Runs a play session as a singleton that persists across scene loads. SharedInstance builds it
 * from a Resources prefab on first access, and Init spawns the shared menus, input and Steam
 * objects. StartGame, PauseGame, GameOver, RestartGame and BackToBasement move the session between
 * playing, paused and over. Update only advances playedTime and polls the pause button while a
 * session is active. LoadLevel sets how many random rooms come before the boss, and LoadNextRoom
 * draws unexplored rooms until step reaches bossStep. Creatures register by id, so damage checks,
 * radar queries and kill rewards can tell players from enemies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using Rewired.UI.ControlMapper;
using System;
using NorbeVex;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set by SharedInstance on first access; once applicationIsQuitting is true, SharedInstance
    /// returns null instead of rebuilding it.
    /// </summary>
    static GameController instance = null;
    /// <summary>
    /// Stays true once OnDestroy of any GameController sets it, so a late access during shutdown
    /// does not spawn a new controller.
    /// </summary>
    static bool applicationIsQuitting = false;

    /// <summary>
    /// Raised by StartGame, and so also by RestartGame, with the current teamSize; it is
    /// null-checked because it may have no subscribers.
    /// </summary>
    public static event Action<GameStartEventArgs> GameStartEvent;
    
    public class GameStartEventArgs : EventArgs
    {
        public int teamSize;

        public GameStartEventArgs(int teamSize)
        {
            this.teamSize = teamSize;
        }
    }

    /// <summary>
    /// Inspector entry giving, per level, how many normal rooms are drawn before the boss room (see
    /// LoadLevel).
    /// </summary>
    [Serializable]
    public class LevelStep
    {
        public LevelType level;
        public int step;
    }

    public CameraController mainCamera;
    public GameObject pauseCamera;
    public DeadCamera deadCamera;
    public PlayerList playerList;

    GameObject pauseMenu;
    public GameObject settingMenu;
    public GameObject tutorialMenu;
    public UIManual manualUI;

    public int teamSize = 1;
    public List<PlayerController> players = new List<PlayerController>();
    /// <summary>
    /// Reset by StartGame, incremented once per EnemyDead call and passed to the dead camera.
    /// </summary>
    public int enemyKillCount = 0;
    /// <summary>
    /// Grows by Time.deltaTime only while playing; since deltaTime is scaled, it stops growing
    /// while PauseGame holds timeScale at 0.
    /// </summary>
    public float playedTime = 0.0f;

    /// <summary>
    /// Count of normal rooms loaded in the current level; LoadLevel resets it to 0.
    /// </summary>
    int step = 0;
    /// <summary>
    /// Number of normal rooms before the boss room; it keeps its previous value when no levelSteps
    /// entry matches the new level.
    /// </summary>
    int bossStep = 1;

    LevelRoomAsset[] levelRoomList = null;
    public LevelType currentLevel = LevelType.Forest;
    /// <summary>
    /// Rooms already drawn in this level, removed from the pool so GetNextRoomScene never repeats
    /// one.
    /// </summary>
    List<LevelRoomAsset> exploredRoomList = null;
    /// <summary>
    /// Exit used to leave the previous room, recorded on each LoadNextRoom call.
    /// </summary>
    public ExitObject.ExitType fromExit = ExitObject.ExitType.None;

    public LevelStep[] levelSteps;

    /// <summary>
    /// Weight out of 100 for a weapon in GenerateLevelLoot; StartGame resets it to 100.
    /// </summary>
    private float lootWeaponRate = 100.0f;

    LevelRoom currentRoom = null;
    ItemDataManager itemData;

    // 經濟模組
    public int upgradeLoot = 0;
    /// <summary>
    /// Multiplier on every coin drop, applied with rounding up in DropCoin.
    /// </summary>
    public float upgradeMoney = 1.0f;

    //遊戲中數值
    int _difficultyLevel = 0;   //難度
    /// <summary>
    /// Enum value of currentLevel plus upgradeLoot, so a level with value 2 and upgradeLoot 1 gives
    /// 3; it reads currentLevel through SharedInstance rather than this.
    /// </summary>
    public int LootLevel
    {
        get
        {
            return (int)GameController.SharedInstance.currentLevel + upgradeLoot;
        }
    }
    /// <summary>
    /// The setter also writes to SCSaveData, so the load in Init writes the stored value straight
    /// back.
    /// </summary>
    public int DifficultyLevel
    {
        get
        {
            return _difficultyLevel;
        }
        set
        {
            _difficultyLevel = value;
            SCSaveData.SharedInstance.SetInt(SCSaveData.DIFFICULTY_LEVEL, value);
        }
    }

    public static GameController SharedInstance
    {
        get
        {
            // After OnDestroy this returns null, so callers during teardown must handle a missing
            // controller.
            if (applicationIsQuitting)
                return null;

            if (instance == null)
            {
                // On first access the prefab copy is kept across scene loads, and Init runs once
                // before the instance is returned.
                GameObject prefab = Resources.Load<GameObject>("Prefab/GameController");
                GameObject clone = Instantiate(prefab);
                DontDestroyOnLoad(clone);
                instance = clone.GetComponent<GameController>();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// Every registered creature, players and enemies alike, keyed by the id passed to
    /// RegisterCreature.
    /// </summary>
    Dictionary<int, CreatureObject> creatureDictionary;

    bool _isPausingGame = false;
    public bool IsPausingGame { get { return _isPausingGame; } }
    bool _isInCutscene = false;
    public bool IsInCutscene { get { return _isInCutscene; } }
    /// <summary>
    /// Starts true, so Update does nothing until StartGame runs.
    /// </summary>
    bool _isGameOver = true;
    /// <summary>
    /// Set by StartGame and cleared by GameOver and BackToBasement; Update needs it true and
    /// IsGameOver false.
    /// </summary>
    public bool IsPlaying;
    public bool IsGameOver { get { return _isGameOver; } }

    public int bossCoreCount = 0;

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// Called once from SharedInstance. Each UI prefab is kept across scene loads, and all of them
    /// start hidden except the enemy radar. Steam is initialised last.
    /// </summary>
    void Init()
    {
        itemData = new ItemDataManager();
        creatureDictionary = new Dictionary<int, CreatureObject>();
        GameObject inputManager = Instantiate(Resources.Load<GameObject>("Prefab/InputManager"));
        GameObject eventSystem = Instantiate(Resources.Load<GameObject>("Prefab/UI/EventSystem"));
        DontDestroyOnLoad(eventSystem);
        settingMenu = Instantiate(Resources.Load<GameObject>("Prefab/UI/UISettings"));
        DontDestroyOnLoad(settingMenu);
        settingMenu.SetActive(false);
        GameObject manual = Instantiate(Resources.Load<GameObject>("Prefab/UI/UIManual"));
        DontDestroyOnLoad(manual);
        manualUI = manual.GetComponent<UIManual>();
        manual.SetActive(false);

        pauseMenu = Instantiate(Resources.Load<GameObject>("Prefab/UI/UIPauseMenu"));
        DontDestroyOnLoad(pauseMenu);
        pauseMenu.SetActive(false);

        tutorialMenu = Instantiate(Resources.Load<GameObject>("Prefab/UI/UITutorial"));
        DontDestroyOnLoad(tutorialMenu);
        tutorialMenu.SetActive(false);

        GameObject enemyRadar = Instantiate(Resources.Load<GameObject>("Prefab/UI/UIEnemyRadar"));
        DontDestroyOnLoad(enemyRadar);

        bossCoreCount = PlayerPrefs.GetInt("BossCore");

        // Goes through the property setter, so the loaded value is also written back to the save
        // data.
        DifficultyLevel = SCSaveData.SharedInstance.GetInt(SCSaveData.DIFFICULTY_LEVEL, 0);

        // 導入steam
        steam = new NorbeVex.Steam();
        steam.Init();
    }

    private void Update()
    {
        // Steam is serviced every frame, even with no session running, because this comes before
        // the early return.
        steam.Update();
        if (IsGameOver || !IsPlaying)
            return;

        playedTime += Time.deltaTime;

        // Any Rewired player can pause; the loop stops at the first Menu press, and a press while
        // already paused does nothing here.
        var inputList = ReInput.players.Players;
        for (int i = 0; i < inputList.Count; i++)
        {
            Player input = ReInput.players.GetPlayer(i);
            if (input.GetButtonDown("Menu"))
            {
                if (!IsPausingGame)
                    PauseGame();
                break;
            }
        }
    }

    public void TestGame()
    {
        StartGame();
        // Needs a room already registered through SetCurrentMapRoom, since currentRoom is
        // dereferenced.
        currentRoom.GuidePlayerEnter();
    }
    /// <summary>
    /// Resets per-run counters and the weapon loot weight, notifies GameStartEvent subscribers,
    /// hides the cursor and starts new save data; it loads no scene.
    /// </summary>
    public void StartGame()
    {
        IsPlaying = true;
        playedTime = 0.0f;
        _isGameOver = false;
        enemyKillCount = 0;

        lootWeaponRate = 100.0f;

        if (GameStartEvent != null)
        {
            GameStartEventArgs args = new GameStartEventArgs(teamSize);
            GameStartEvent(args);
        }

        CursorManager.SharedInstance.IsShowCursor = false;

        SCSaveData.SharedInstance.NewGameSetup();
    }
    /// <summary>
    /// Sums every player's money for the dead camera summary and posts "OnGameOver", the same
    /// string as NotificationConstant.EVENT_GAMEOVER.
    /// </summary>
    public void GameOver()
    {
        IsPlaying = false;
        _isGameOver = true;
        BGMManager.SharedInstance.StopBGM();
        int totalMoney = 0;
        for (int i = 0; i < players.Count; i++)
        {
            totalMoney += players[i].Money;
            players[i].OnGameOver();
        }

        deadCamera.ShowUp(playedTime, totalMoney, enemyKillCount, players);
        NotificationCenter.SharedInstance.PostNotification(this, "OnGameOver");
    }
    public void PauseGame()
    {
        pauseCamera.SetActive(true);
        pauseMenu.SetActive(true);
        // timeScale 0 halts scaled time, which also freezes playedTime in Update.
        Time.timeScale = 0;
        _isPausingGame = true;
        BGMManager.SharedInstance.PauseBGM();
    }
    public void ResumeGame()
    {
        pauseCamera.SetActive(false);
        pauseMenu.SetActive(false);
        Time.timeScale = 1;
        
        _isPausingGame = false;

        // The null check lets resuming still restore time and menus when BGMManager.SharedInstance
        // returns null.
        if (BGMManager.SharedInstance != null)
            BGMManager.SharedInstance.ResumeBGM();
    }
    public void EnterCutscene()
    {
        _isInCutscene = true;
    }
    public void ExitCutscene()
    {
        _isInCutscene = false;
    }


    /// <summary>
    /// StartGame runs first to reset counters. Each player's character, slot and input are copied
    /// before DestroyAllPlayers empties the list, then handed to RestartProcess with the level
    /// before its scene loads.
    /// </summary>
    public void RestartGame(LevelType level = LevelType.Forest)
    {
        StartGame();
        List<RestartProcess.PlayerBackup> playerRestartList = new List<RestartProcess.PlayerBackup>();
        for (int i = 0; i < players.Count; i++)
        {
            var backupPlayer = new RestartProcess.PlayerBackup
            {
                characterIndex = players[i].characterIndex,
                playerIndex = players[i].playerIndex,
                inputController = players[i].input
            };

            playerRestartList.Add(backupPlayer);
        }
        DestroyAllPlayers();
        RestartProcess.SetupLoad(level, playerRestartList);

        SceneManager.LoadScene("RestartProcess");
    }

    /// <summary>
    /// Ends the session without calling GameOver, so no dead camera or notification appears, and it
    /// passes no player backups to RestartProcess.
    /// </summary>
    public void BackToBasement()
    {
        IsPlaying = false;
        _isGameOver = true;
        DestroyAllPlayers();
        RestartProcess.SetupLoad(LevelType.Basement, null);

        SceneManager.LoadScene("RestartProcess");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Basement is routed to BackToBasement. Any other level loads its room assets from
    /// LevelData/&lt;level name&gt; and clears the explored list and room count.
    /// </summary>
    public void LoadLevel(LevelType levelType, ExitObject.ExitType exit)
    {
        currentLevel = levelType;

        if (levelType == LevelType.Basement)
        {
            BackToBasement();
            return;
        }

        levelRoomList = Resources.LoadAll<LevelRoomAsset>("LevelData/" + currentLevel.ToString());
        exploredRoomList = new List<LevelRoomAsset>();
        step = 0;
        // The loop does not break, so when several entries share a level, the last one sets
        // bossStep.
        for (int i = 0; i < levelSteps.Length; i++)
        {
            if(levelSteps[i].level == currentLevel)
            {
                bossStep = levelSteps[i].step;
            }
        }

        LoadNextRoom(exit);
    }

    /// <summary>
    /// Dead players' creature objects are hidden before the transition.
    /// </summary>
    public void LoadNextRoom(ExitObject.ExitType exit)
    {
        // 檢查玩家是不是已經死掉了
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].isDead)
                players[i].CreatureObject.SetActive(false);
        }


        string sceneName = string.Empty;
        fromExit = exit;
        // With bossStep 3, calls at step 0, 1 and 2 load random rooms, and the fourth call loads
        // LevelData/BOSS/<level>; later calls keep returning the boss room.
        if (step < bossStep)
        {
            LevelRoomAsset roomAsset = GetNextRoomScene();
            exploredRoomList.Add(roomAsset);
            sceneName = roomAsset.sceneName;
            step++;
        }
        else
        {
            LevelRoomAsset roomAsset = Resources.Load<LevelRoomAsset>("LevelData/BOSS/" + currentLevel.ToString());
            sceneName = roomAsset.sceneName;
        }
        // The scene load goes through a SceneTransition component that must sit on this same
        // GameObject.
        this.GetComponent<SceneTransition>().LoadScene(sceneName);
    }
    /// <summary>
    /// Copies the level's rooms, strips the explored ones and picks one uniformly. The level folder
    /// needs at least bossStep room assets, since an empty remaining list cannot be indexed.
    /// </summary>
    LevelRoomAsset GetNextRoomScene()
    {
        LevelRoomAsset roomScene = null;
        List<LevelRoomAsset> list = new List<LevelRoomAsset>();
        for (int i = 0; i < levelRoomList.Length; i++)
        {
            list.Add(levelRoomList[i]);
        }

        for (int i = 0; i < exploredRoomList.Count; i++)
        {
            list.Remove(exploredRoomList[i]);
        }

        roomScene = list[UnityEngine.Random.Range(0, list.Count)];

        return roomScene;
    }

    public void SetCurrentMapRoom(LevelRoom room)
    {
        currentRoom = room;
    }
    /// <summary>
    /// Dictionary.Add throws if the id is already registered; Remove in UnregisterCreature ignores
    /// unknown ids.
    /// </summary>
    public void RegisterCreature(int id, CreatureObject creature)
    {
        creatureDictionary.Add(id, creature);
    }
    public void UnregisterCreature(int id)
    {
        creatureDictionary.Remove(id);
    }

    // 建立一個玩家
    public GameObject CreatePlayer(int characterIndex, int playerIndex, Player inputController)
    {
        // The character prefab is chosen by characterIndex from playerList. The copy and its HUD
        // both persist across scene loads.
        GameObject playerRoot = playerList.players[characterIndex].gameObject;
        GameObject player = Instantiate(playerRoot);
        DontDestroyOnLoad(player);
        PlayerController playerController = player.GetComponentInChildren<PlayerController>();
        playerController.SetupPlayer(playerIndex, inputController);
        
        playerController.characterIndex = characterIndex;
        players.Add(playerController);
        GameObject playerHUDObj = Instantiate(Resources.Load<GameObject>("Prefab/UI/UIPlayerHUD"));
        DontDestroyOnLoad(playerHUDObj);
        playerHUDObj.GetComponent<UIPlayerHUD>().SetPlayer(playerController);

        return player;
    }

    /// <summary>
    /// Slot and Rewired player both come from players.Count read before the Add, so with two
    /// players listed the new one gets slot 2 and Rewired player 2. No HUD is created.
    /// </summary>
    public GameObject CreatePlayer(GameObject playerPrefab)
    {
        GameObject player = Instantiate(playerPrefab);
        //控制的玩家
        Player rewirePlayer = ReInput.players.GetPlayer(players.Count);
        DontDestroyOnLoad(player);
        //單機
        PlayerController playerController = player.GetComponentInChildren<PlayerController>();
        playerController.SetupPlayer(players.Count, rewirePlayer);
        players.Add(playerController);

        return player;
    }

    private void DestroyAllPlayers()
    {
        for (int i = 0; i < players.Count; i++)
        {
            Destroy(players[i].CreatureObject);
        }
        players.Clear();
    }
    /// <summary>
    /// Dead players are included. It returns null when the list is empty or every player is at
    /// least 999999 units away.
    /// </summary>
    public PlayerController GetNearestPlayer(Vector3 pos)
    {
        float minDistance = 999999f;
        PlayerController playerController = null;

        for (int i = 0; i < players.Count; i++)
        {
            float d = Vector3.Distance(players[i].Position, pos);
            if (d < minDistance)
            {
                minDistance = d;
                playerController = players[i];
            }
        }

        return playerController;
    }
    public InteractiveObject NearbyInteractiveObject(Vector3 position)
    {
        // Null before any room is set through SetCurrentMapRoom.
        if (currentRoom == null)
            return null;
        return currentRoom.GetCurrentInteractiveObject(position);
    }

    NorbeVex.Steam steam;

    /// <summary>
    /// True when every registered creature is a player, including when none are registered.
    /// </summary>
    public bool IsEnemyClear()
    {
        foreach (KeyValuePair<int, CreatureObject> item in creatureDictionary)
        {
            if (!item.Value.isPlayer)
                return false;
        }
        return true;
    }
    public bool IsEnemyInCamera()
    {
        foreach (KeyValuePair<int, CreatureObject> item in creatureDictionary)
        {
            if (item.Value.isPlayer)
                continue;

            if (item.Value.isInCamera)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Returns Vector3.zero when no enemy is registered; otherwise it returns a unit vector toward
    /// the closest one.
    /// </summary>
    public Vector3 GetNearestEnemyDirection()
    {
        float minDistance = Mathf.Infinity;
        CreatureObject creatureObject = null;
        foreach (KeyValuePair<int, CreatureObject> item in creatureDictionary)
        {
            if (item.Value.isPlayer)
                continue;

            float d = Vector3.Distance(item.Value.transform.position, transform.position);
            if (d < minDistance)
            {
                minDistance = d;
                creatureObject = item.Value;
            }
        }

        if (creatureObject == null)
        {
            return Vector3.zero;
        }
        else
        {
            Vector3 dir = (creatureObject.transform.position - transform.position).normalized;
            return dir;
        }
    }

    /// <summary>
    /// A hit between two registered creatures is allowed only if at least one of them is a player,
    /// so enemies cannot hurt each other. If either id is unregistered, the hit is allowed.
    /// </summary>
    public bool IsDamageValid(int senderID, int targetID)
    {
        if (creatureDictionary.ContainsKey(senderID) && creatureDictionary.ContainsKey(targetID))
        {
            bool isSenderPlayer = creatureDictionary[senderID].isPlayer;
            bool isTargetPlayer = creatureDictionary[targetID].isPlayer;
            return isSenderPlayer || isTargetPlayer;
        }
        return true;
    }

    /// <summary>
    /// Unregistered ids count as non-players.
    /// </summary>
    public bool IsPlayer(int sourceID)
    {
        if (creatureDictionary.ContainsKey(sourceID))
        {
            return creatureDictionary[sourceID].isPlayer;
        }
        return false;
    }

    /// <summary>
    /// The argument is unused. The game ends once every listed player is dead, and also when the
    /// list is empty.
    /// </summary>
    public void PlayerDead(PlayerController player)
    {
        bool isGameOver = true;
        for (int i = 0; i < players.Count; i++)
        {
            if (!players[i].isDead)
                isGameOver = false;
        }
        if (isGameOver)
        {
            GameOver();
        }
    }

    public void EnemyDead(int count, Vector3 pos)
    {
        enemyKillCount++;

        // Integer Random.Range excludes the max, so count 3 gives 0 to 2 rolls. Each roll adds 5
        // coins with 20% chance and 1 otherwise, so two rolls give 2, 6 or 10.
        int value = UnityEngine.Random.Range(0, count);
        int coin = 0;
        for (int i = 0; i < value; i++)
        {
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.2f)
            {
                coin += 5;
            }
            else
            {
                coin += 1;
            }
        }

        DropCoin(coin, pos, null);

        // 掉子彈
        float lootBulletRate = UnityEngine.Random.Range(0.0f, 1.0f);
        // 7% chance of a mini ammo pickup at the death position.
        if (lootBulletRate < 0.07f)
        {
            GameObject ammo = Instantiate(Resources.Load<GameObject>("Prefab/Item/MiniAmmo"));
            ammo.transform.position = pos;
            ammo.AddComponent<LootObject>();
        }
    }

    public List<PlayerController> GetLivePlayer()
    {
        List<PlayerController> validPlayer = new List<PlayerController>();
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].isDead)
                continue;
            validPlayer.Add(players[i]);
        }
        return validPlayer;
    }

    /// <summary>
    /// Falls back to the first live player's position, or to the origin if nobody is alive.
    /// </summary>
    public Vector3 GetValidDropPosition()
    {
        Vector3 dropPosition = Vector3.zero;

        List<PlayerController> validPlayer = GetLivePlayer();
        if (validPlayer.Count > 0)
            dropPosition = validPlayer[0].transform.position;

        bool isFindDropPosition = false;
        for (int i = 0; i < validPlayer.Count; i++)
        {
            if (isFindDropPosition)
                break;

            PlayerController player = validPlayer[i];

            // j/2 with alternating sign gives angles 0, 0, 1, -1, 2, -2 and so on up to -179,
            // sweeping outward from one unit straight below the player.
            for (int j = 0; j < 360; j++)
            {
                int selector = 1;
                if (j % 2 == 1)
                    selector = -1;
                int degree = j / 2 * selector;

                Vector3 radialDirection = Quaternion.Euler(0, 0, degree) * Vector3.down;
                Vector3 pos = player.Position + radialDirection;

                // A circle of radius 0.5 is tested against every layer the Player layer collides
                // with; the first empty spot wins and ends both loops.
                int layerMask = Physics2D.GetLayerCollisionMask(LayerMask.NameToLayer("Player"));
                if (Physics2D.OverlapCircle(pos, 0.5f, layerMask) == null)
                {
                    dropPosition = pos;
                    isFindDropPosition = true;
                    break;
                }

            }
        }


        return dropPosition;
    }

    public GameObject GenerateChest(bool isBossRoom)
    {
        // Boss rooms get the pro chest, and the chest's SoundMod plays as it spawns.
        string chestName = "Prefab/Interactive/LootChest_Normal";
        if (isBossRoom)
        {
            chestName = "Prefab/Interactive/LootChest_Pro";
        }
        GameObject obj = Instantiate(Resources.Load<GameObject>(chestName));
        obj.GetComponent<SoundMod>().Play();
        return obj;
    }

    public GameObject GenerateLoot(int lootId)
    {
        // ItemDataManager returns null for an id in neither list.
        string path = itemData.GetItemPath(lootId);
        return Instantiate(Resources.Load<GameObject>(path));
    }
    public GameObject GenerateLevelLoot(int lootLevel)
    {
        // Index 0 of the weights means weapon. After a weapon the weapon weight drops to 0, and
        // each item pick adds 50, so the weights go 0, 50, 100 until the next weapon.
        float itemRate = 100.0f - lootWeaponRate;
        float[] weights = new float[]
        {
            lootWeaponRate,
            itemRate
        };

        //get weapon or item
        bool isWeapon = false;
        if (GlobalFunction.Choose(weights) == 0)
        {
            lootWeaponRate = 0.0f;
            isWeapon = true;
        }
        else
        {
            lootWeaponRate += 50.0f;
        }

        return GenerateLevelItem(lootLevel, isWeapon);
    }
    public GameObject GenerateLevelItem(int lootLevel, bool isWeapon)
    {
        string path = itemData.GetLevelLoot(lootLevel, isWeapon);
        return Instantiate(Resources.Load<GameObject>(path));
    }

    public void DropCoin(int value, Vector3 pos, Vector3? direction = null)
    {
        // Value 7 with upgradeMoney 1.5 gives ceil(10.5) = 11 coins, dropped as 2 gold and 1
        // silver from the pool. A total over 40 plays the larger money sound.
        int coin = Mathf.CeilToInt(value * upgradeMoney);

        int goldCount = coin / 5;
        int silverCount = coin % 5;

        for (int i = 0; i < goldCount; i++)
        {
            GameObject obj = PoolManager.SharedInstance.GetEntity("CoinGold");
            Coin coinController = obj.GetComponent<Coin>();
            coinController.Drop(pos, direction);
        }
        for (int i = 0; i < silverCount; i++)
        {
            GameObject obj = PoolManager.SharedInstance.GetEntity("CoinSilver");
            Coin coinController = obj.GetComponent<Coin>();
            coinController.Drop(pos, direction);
        }

        if (coin > 40)
        {
            SFXManager.SharedInstance.PlayGlobalSound("somuch_money", pos);
        }
        else
        {
            SFXManager.SharedInstance.PlayGlobalSound("drop_money", pos);
        }
    }

    public void LootBossCore()
    {
        // Increments the count, stores it under the SCSaveData BossCore key, updates the panel and
        // saves at once.
        bossCoreCount++;
        SCSaveData.SharedInstance.SetInt(SCSaveData.DataKey.BossCore.ToString(), bossCoreCount);
        PanelUIManager.SharedInstance.ShowBossCore(bossCoreCount);
        SCSaveData.SharedInstance.Save();
    }

    public void MakeAchievement(string achievementName)
    {
        steam.MakeAchievement(achievementName);
    }
    public void MakeAchievementProgress(string achievementName, uint increaseValue = 1)
    {
        // The uint increment is cast to int for the Steam wrapper.
        steam.MakeAchievementProgress(achievementName, (int)increaseValue);
    }
    public void ResetAllAchievement()
    {
        steam.ResetAllAchievement();
    }
}
