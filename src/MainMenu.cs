/*
 * Main menu buttons: load the Lobby scene, switch to the bindings or settings panel, or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private GameObject bindingMenu;
    [SerializeField] private GameObject settingsMenu;

    public void GoLobby()
    {
        // Time is reset because arriving from a paused or game-over state may have left timeScale
        // at 0.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Lobby");
    }

    public void GoBindings()
    {
        bindingMenu.SetActive(true);
        gameObject.SetActive(false);
    }

    public void GoOptions()
    {
        settingsMenu.SetActive(true);
        gameObject.SetActive(false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
