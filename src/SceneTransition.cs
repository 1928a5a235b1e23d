using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the GameController prefab and loads the room scenes.
/// </summary>
public class SceneTransition : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
