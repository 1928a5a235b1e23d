/*
 * Rebuilds the game after a scene reload. SetupLoad stores the level type and player backups in
 * static fields, which survive the scene change, and Start reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartProcess : MonoBehaviour
{
    public class PlayerBackup
    {
        public int characterIndex;
        public int playerIndex;
        public Rewired.Player inputController;
    }

    public Texture2D fadeOutTexture;

    /// <summary>
    /// Static, so SetupLoad must run before the scene holding this component starts.
    /// </summary>
    static LevelType levelType;
    static List<PlayerBackup> backupList;

    public static void SetupLoad(LevelType type, List<PlayerBackup> list = null)
    {
        levelType = type;
        backupList = list;
    }

    void Start()
    {
        // Without backups, including the default null list, it always returns to the Basement
        // scene.
        if (levelType != LevelType.Basement && backupList != null)
        {
            for (int i = 0; i < backupList.Count; i++)
            {
                GameController.SharedInstance.CreatePlayer(
                    backupList[i].characterIndex,
                    backupList[i].playerIndex,
                    backupList[i].inputController);
            }
            // The players are recreated before the level loads, and the level is entered through a
            // random exit.
            GameController.SharedInstance.LoadLevel(levelType, ExitObject.ExitType.Random);
        }
        else
        {
            SceneManager.LoadScene("Basement");
        }
    }

    /// <summary>
    /// Draws the texture opaque over the whole screen every GUI pass, hiding the scene while it
    /// rebuilds.
    /// </summary>
    void OnGUI()
    {
        Color c = GUI.color;
        GUI.color = new Color(c.r, GUI.color.g, GUI.color.b, 1f);
        GUI.depth = -1000;
        GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fadeOutTexture);
    }
}
