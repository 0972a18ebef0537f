/*
 * Wraps single and additive scene loads and quitting the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void SingleLoadScene(string name)
    {
        // Time scale persists across scene loads, so it is reset to 1 here; additive loads leave
        // it unchanged.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(name, LoadSceneMode.Single);
    }

    public void AdditiveLoadScene(string name)
    {
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
