/*
 * Button handlers for the in-level pause menu: resume, load the Lobby or Menu scene, or quit.
 * Every handler except quit resets timeScale to 1, so the game is not left frozen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelMenu : MonoBehaviour
{
    public void Resume()
    {
        Time.timeScale = 1.0f;
        gameObject.SetActive(false);
    }

    public void GoLobby()
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Lobby");
    }

    public void GoMenu()
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Menu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
