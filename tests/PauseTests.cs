/*
 * Checks that the Pause key stops and resumes time and toggles the pause menu. It also checks that
 * LevelMenu's Resume, GoLobby and GoMenu each leave timeScale at 1. The level is started again
 * before GoMenu because GoLobby has already left it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseTests
{
    [Fact]
    public void ThePauseKeyStopsAndResumesTimeAndThePauseMenuLeadsOut()
    {
        World.Start("Level");
        GameObject pauseMenu = World.Field<GameObject>(World.Find<PauseManager>(), "pauseMenu");

        Host.Press("Pause");
        Assert.Equal((0f, true), (Time.timeScale, pauseMenu.activeSelf));
        Host.Press("Pause");
        Assert.Equal((1f, false), (Time.timeScale, pauseMenu.activeSelf));

        Host.Press("Pause");
        pauseMenu.GetComponent<LevelMenu>().Resume();
        Assert.Equal((1f, false), (Time.timeScale, pauseMenu.activeSelf));

        Host.Press("Pause");
        pauseMenu.GetComponent<LevelMenu>().GoLobby();
        Host.Step();
        Assert.Equal(("Lobby", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));

        World.Start("Level");
        Host.Press("Pause");
        World.Find<LevelMenu>().GoMenu();
        Host.Step();
        Assert.Equal(("Menu", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
    }
}
