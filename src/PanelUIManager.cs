/*
 * Owns every world-space hint panel, as a singleton cloned lazily from a prefab and kept across
 * scene loads. Init clones one chat icon, cost, ranged, melee and info panel for each of the two
 * players, plus one shared message, chat, note, story and boss-core panel, all hidden. The
 * per-player Show methods first call IsInteractionExist, so a player sees panels for only one
 * interaction at a time. Scene loads hide most panels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PanelUIManager : MonoBehaviour
{
    public GameObject chatIcon;
    public GameObject costUI;
    public GameObject rangedWeaponUI;
    public GameObject meleeWeaponUI;
    public GameObject infoUI;
    public GameObject messageUI;
    public GameObject chatUI;
    public GameObject noteUI;
    public GameObject storyUI;

    /// <summary>
    /// Per-player arrays, indexed by player index 0 or 1.
    /// </summary>
    GameObject[] chatIconList;
    PanelCost[] costPanelList;
    PanelWeaponInfo[] rangedPanelList;
    PanelWeaponInfo[] meleePanelList;
    PanelMessage[] infoPanelList;
    PanelMessage msgPanel;
    PanelChat chatPanel;
    PanelChat notePanel;
    PanelStory storyPanel;

    //BossCore
    public GameObject bossCoreUI;
    UICoreCounter bossCorePanel;

    //store which interaction is attaching player 
    GameObject[] existInteraction;

    /// <summary>
    /// Sets every per-player array size; a playerIndex outside 0 and 1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    const int playerCount = 2;

    static PanelUIManager instance;
    public static PanelUIManager SharedInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject prefab = Resources.Load<GameObject>("Prefab/UI/PanelUIManager");
                GameObject copy = Instantiate(prefab);
                DontDestroyOnLoad(copy);
                instance = copy.GetComponent<PanelUIManager>();
                // Init runs only here, right after the clone is made; the arrays and panels exist
                // only after it.
                instance.Init();
            }
            return instance;
        }
    }

    void Init()
    {
        chatIconList = new GameObject[playerCount];
        costPanelList = new PanelCost[playerCount];
        rangedPanelList = new PanelWeaponInfo[playerCount];
        meleePanelList = new PanelWeaponInfo[playerCount];
        infoPanelList = new PanelMessage[playerCount];
        existInteraction = new GameObject[playerCount];

        // The manager persists, so this handler runs on every later scene load.
        SceneManager.sceneLoaded += OnSceneLoaded;

        for (int i = 0; i < playerCount; i++)
        {
            //Chat Icon
            GameObject newIcon = Instantiate(chatIcon);
            // Parenting the clones under the persistent manager keeps them alive across scene
            // loads too.
            newIcon.transform.SetParent(transform);
            newIcon.SetActive(false);
            chatIconList[i] = newIcon;
            //UI cost
            GameObject newCost = Instantiate(costUI);
            newCost.transform.SetParent(transform);
            newCost.SetActive(false);
            costPanelList[i] = newCost.GetComponent<PanelCost>();
            //ranged weapon
            GameObject newRanged = Instantiate(rangedWeaponUI);
            rangedPanelList[i] = newRanged.GetComponent<PanelWeaponInfo>();
            newRanged.transform.SetParent(transform);
            newRanged.SetActive(false);
            //melee weapon
            GameObject newMelee = Instantiate(meleeWeaponUI);
            meleePanelList[i] = newMelee.GetComponent<PanelWeaponInfo>();
            newMelee.transform.SetParent(transform);
            newMelee.SetActive(false);
            //info
            GameObject newInfo = Instantiate(infoUI);
            infoPanelList[i] = newInfo.GetComponent<PanelMessage>();
            newInfo.transform.SetParent(transform);
            newInfo.SetActive(false);
        }

        GameObject newMsg = Instantiate(messageUI);
        msgPanel = newMsg.GetComponent<PanelMessage>();
        newMsg.transform.SetParent(transform);
        newMsg.SetActive(false);

        GameObject newChat = Instantiate(chatUI);
        chatPanel = newChat.GetComponent<PanelChat>();
        newChat.transform.SetParent(transform);
        newChat.SetActive(false);

        GameObject newNote = Instantiate(noteUI);
        notePanel = newNote.GetComponent<PanelChat>();
        newNote.transform.SetParent(transform);
        newNote.SetActive(false);

        GameObject newStory = Instantiate(storyUI);
        storyPanel = newStory.GetComponent<PanelStory>();
        newStory.transform.SetParent(transform);
        newStory.SetActive(false);

        //BossCore
        GameObject bossCore = Instantiate(bossCoreUI);
        bossCorePanel = bossCore.GetComponent<UICoreCounter>();
        bossCore.transform.SetParent(transform);
        bossCore.SetActive(false);
        
    }

    public void ShowChatIcon(GameObject interaction,int playerIndex ,Vector3 pos)
    {
        // Switching to a different interaction first closes that player's panels for the old one.
        IsInteractionExist(playerIndex, interaction);
        chatIconList[playerIndex].gameObject.SetActive(true);
        chatIconList[playerIndex].transform.position = pos;
    }

    public void CloseChatIcon(int playerIndex)
    {
        chatIconList[playerIndex].gameObject.SetActive(false);
    }

    public void ShowCostPanel(int cost, GameObject interaction,int playerIndex, Vector3 pos)
    {
        IsInteractionExist(playerIndex, interaction);
        costPanelList[playerIndex].gameObject.SetActive(true);
        costPanelList[playerIndex].transform.position = pos;
        costPanelList[playerIndex].SetCostPrice(cost);
    }

    public void ShowRangedWeaponPanel(RangedWeapon weapon, GameObject interaction, int playerIndex, Vector3 pos)
    {
        IsInteractionExist(playerIndex, interaction);
        rangedPanelList[playerIndex].gameObject.SetActive(true);
        rangedPanelList[playerIndex].transform.position = pos;
        // The bar value is damage per second; for example, 10 damage every 0.5 seconds gives 20,
        // which ShowBar turns into 4 bars.
        rangedPanelList[playerIndex].SetRangedInfo(weapon.keyName
            , weapon.damage / weapon.attack_interval, weapon.crit_rate
            , weapon.bullet_remains, weapon.ammo_remains);
    }

    public void ShowMeleeWeaponPanel(MeleeWeapon weapon, GameObject interaction, int playerIndex, Vector3 pos)
    {
        IsInteractionExist(playerIndex, interaction);
        meleePanelList[playerIndex].gameObject.SetActive(true);
        meleePanelList[playerIndex].transform.position = pos;
        meleePanelList[playerIndex].SetMeleeInfo(weapon.keyName
            , weapon.damage / weapon.attack_interval, weapon.crit_rate);
    }

    public void ShowInfoPanel(string term, GameObject interaction, int playerIndex, Vector3 pos)
    {
        IsInteractionExist(playerIndex, interaction);
        infoPanelList[playerIndex].gameObject.SetActive(true);
        infoPanelList[playerIndex].ShowPanel(term);
        infoPanelList[playerIndex].transform.position = pos;
    }

    public void IsInteractionExist(int playerIndex, GameObject interaction)
    {
        // Showing a second panel for the same interaction closes nothing, so a cost panel and a
        // chat icon for one object can both be visible.
        if (existInteraction[playerIndex] != interaction)
        {
            ClosePlayerOpenedPanel(playerIndex);
            existInteraction[playerIndex] = interaction;
        }
    }

    public void ClosePlayerOpenedPanel(int playerIndex)
    {
        if(existInteraction[playerIndex] != null)
        {
            // DontRequireReceiver skips the error when the object has no OnCancelHighlight method.
            // A destroyed object compares equal to null and is skipped.
            existInteraction[playerIndex].SendMessage("OnCancelHighlight", SendMessageOptions.DontRequireReceiver);
            existInteraction[playerIndex] = null;
        }
        // Every per-player panel is hidden, whether or not an interaction was stored.
        chatIconList[playerIndex].gameObject.SetActive(false);
        costPanelList[playerIndex].gameObject.SetActive(false);
        rangedPanelList[playerIndex].gameObject.SetActive(false);
        meleePanelList[playerIndex].gameObject.SetActive(false);
        infoPanelList[playerIndex].gameObject.SetActive(false);
    }

    //World Space Panel
    public void ShowMessagePanel(string msgTerm, Vector3 pos)
    {
        msgPanel.gameObject.SetActive(true);
        msgPanel.ShowPanel(msgTerm);
        msgPanel.transform.position = pos;
    }

    public void ShowChatPanel(string msgTerm, Vector3 pos)
    {
        chatPanel.gameObject.SetActive(true);
        chatPanel.ShowPanel(msgTerm);
        chatPanel.transform.position = pos;
    }

    public void CloseChatPanel()
    {
        chatPanel.gameObject.SetActive(false);
    }

    public void ShowNotePanel(string msgTerm, Vector3 pos)
    {
        notePanel.gameObject.SetActive(true);
        notePanel.ShowPanel(msgTerm);
        notePanel.transform.position = pos;
    }

    /// <summary>
    /// Takes literal text rather than a localization term, and reuses the note panel.
    /// </summary>
    public void ShowLastWord(string msg, Vector3 pos)
    {
        notePanel.gameObject.SetActive(true);
        notePanel.ShowMessage(msg);
        notePanel.transform.position = pos;
    }

    public void ShowStoryPanel(string msgTerm)
    {
        storyPanel.gameObject.SetActive(true);
        storyPanel.ShowText(msgTerm);
    }

    //BossCore
    public void ShowBossCore(int value)
    {
        bossCorePanel.gameObject.SetActive(true);
        bossCorePanel.ShowCoreCount(value);
    }

    /// <summary>
    /// The note and boss-core panels are left as they are. existInteraction is not cleared, so the
    /// next new interaction still sends OnCancelHighlight to the stored one if it exists.
    /// </summary>
    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        for (int i = 0; i < playerCount; i++)
        {
            chatIconList[i].gameObject.SetActive(false);
            costPanelList[i].gameObject.SetActive(false);
            rangedPanelList[i].gameObject.SetActive(false);
            meleePanelList[i].gameObject.SetActive(false);
            infoPanelList[i].gameObject.SetActive(false);
        }
        msgPanel.gameObject.SetActive(false);
        chatPanel.gameObject.SetActive(false);
        storyPanel.gameObject.SetActive(false);
    }

}
