/*
 * Startup scene that applies the saved settings and then moves on. Start caps the frame rate at 60
 * and chooses and stores the language. It then applies the saved resolution and fullscreen flag.
 * After one second, the coroutine loads Basement if the tutorial has been played, or Tutorial if
 * not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using I2.Loc;

public class SplashScene : MonoBehaviour 
{
	void Start()
    {
        Application.targetFrameRate = 60;

        //Load next scene after 1s
        StartCoroutine(LoadBasement());

        //Update Language
        string language = SCSaveData.SharedInstance.GetString(SCSaveData.LANGUAGE);
        // An empty saved language falls back to the system language.
        if (language.CompareTo(string.Empty) == 0)
        {
            //set to system language
            language = Application.systemLanguage.ToString();

            if (!LocalizationManager.HasLanguage(language))
            {
                //user structured languages
                var list = LocalizationManager.GetAllLanguages();
                // Falls back to the first language in the localization list.
                language = list[0];
            }
            SCSaveData.SharedInstance.SetString(SCSaveData.LANGUAGE, language);
        }

        LocalizationManager.CurrentLanguage = language;

        //Screen settings
        int width = SCSaveData.SharedInstance.GetInt(SCSaveData.SCREEN_WIDTH);
        int height = SCSaveData.SharedInstance.GetInt(SCSaveData.SCREEN_HEIGHT);
        bool isFullScreen = SCSaveData.SharedInstance.GetInt(SCSaveData.SCREEN_FULL, 1) == 1;
        // Width and height are the ones GUIListResolution saves.
        Screen.SetResolution(width, height, isFullScreen);
    }

    IEnumerator LoadBasement()
    {
        // This runs a second after Start began, so language and resolution are already set when
        // the scene loads.
        yield return new WaitForSeconds(1f);
        if(SCSaveData.SharedInstance.GetBool(SCSaveData.TUTORIAL_PLAYED))
        {
            SceneManager.LoadScene("Basement");
        }
        else
        {
            SceneManager.LoadScene("Tutorial");
        }
    }
}
