/*
 * Tests the main menu's switching between its bindings and settings panels and the options screen.
 * Time is stopped before GoLobby to check that loading the lobby sets timeScale back to 1. The
 * options test reads playerOptions.json from the folder that World.Start returns, to check that
 * the last values were saved.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuOpensItsPanelsReturnsAndPlaysTheLobbyWithTimeRunning()
    {
        World.Start("Menu");
        MainMenu main = World.Find<MainMenu>();
        GameObject bindings = World.Field<GameObject>(main, "bindingMenu");
        GameObject options = World.Field<GameObject>(main, "settingsMenu");

        // Opening a panel hides the main menu, and the panel's GoMenu reverses this.
        main.GoBindings();
        Assert.True(bindings.activeSelf);
        Assert.False(main.gameObject.activeSelf);
        bindings.GetComponent<BindMenu>().GoMenu();
        Assert.True(main.gameObject.activeSelf);
        Assert.False(bindings.activeSelf);

        main.GoOptions();
        Assert.True(options.activeSelf);
        options.GetComponent<Options>().GoMenu();
        Assert.True(main.gameObject.activeSelf);
        Assert.False(options.activeSelf);

        Time.timeScale = 0;
        main.GoLobby();
        Host.Step();
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OptionsStepDifficultyAndVolumeWithinTheirRangesAndSaveThem()
    {
        string folder = World.Start("Menu");
        World.Find<MainMenu>().GoOptions();
        DifficultySetter difficulty = World.Find<DifficultySetter>();
        VolumeSetter volume = World.Find<VolumeSetter>();
        TextMeshProUGUI difficultyText = World.Field<TextMeshProUGUI>(difficulty, "difficultyText");
        TextMeshProUGUI volumeText = World.Field<TextMeshProUGUI>(volume, "volumeText");
        // The defaults are normal difficulty and volume 5.
        Assert.Equal("normal", difficultyText.text);
        Assert.Equal("Volume: 5", volumeText.text);

        // One step up from normal reaches hard, where further presses stay; four steps down reach
        // peaceful and stop there.
        difficulty.UpDiff();
        Assert.Equal("hard", difficultyText.text);
        difficulty.UpDiff();
        Assert.Equal("hard", difficultyText.text);
        for (int i = 0; i < 4; i++) difficulty.DownDiff();
        Assert.Equal("peaceful", difficultyText.text);

        // Six steps up from 5 stop at 10, and eleven steps down stop at 0.
        for (int i = 0; i < 6; i++) volume.UpVolume();
        Assert.Equal("Volume: 10", volumeText.text);
        for (int i = 0; i < 11; i++) volume.DownVolume();
        Assert.Equal("Volume: 0", volumeText.text);
        PlayerOptions saved = World.Saved<PlayerOptions>(folder, "playerOptions.json");
        Assert.Equal(0, saved.volume);
        Assert.Equal(Difficulty.peaceful, saved.difficulty);
    }
}
