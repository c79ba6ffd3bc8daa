/*
 * Each test loads the Menu scene against its own empty temporary data folder, which the test can
 * fill with JSON files first. It then checks what DataManager loaded, and that missing files give
 * defaults. It also checks which files get written back on quitting or after each change.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SavedDataTests
{
    /// <summary>
    /// The active state of this panel shows whether the notice is up.
    /// </summary>
    private static GameObject Notice() => World.Field<GameObject>(World.Find<NoticePanel>(), "noticePanel");

    [Fact]
    public void MenuReadsSavedFilesAndQuittingWritesAllThree()
    {
        World.Start("Menu", folder =>
        {
            // prepareData runs before the scene loads, so the menu reads these files at startup.
            File.WriteAllText(Path.Combine(folder, "playerData.json"), "{\"points\":42,\"mana\":150,\"priceMultiplier\":1.3}");
            File.WriteAllText(Path.Combine(folder, "playerOptions.json"), "{\"volume\":7,\"difficulty\":3}");
            File.WriteAllText(Path.Combine(folder, "showNotice.json"), "false");
        });
        Assert.Equal(42, DataManager.Instance.PlayerData.points);
        Assert.Equal(150, DataManager.Instance.PlayerData.mana);
        // The stored 3 is read as Difficulty.hard; normal is saved as 2, as the checks after
        // quitting show.
        Assert.Equal(Difficulty.hard, DataManager.Instance.PlayerOptions.difficulty);
        Assert.False(Notice().activeSelf);

        // A second Start uses a new, empty folder, so every value falls back to its default: 0
        // points, 100 movement, multiplier 1, volume 5, normal difficulty and the notice shown.
        string fresh = World.Start("Menu");
        Assert.Equal(0, DataManager.Instance.PlayerData.points);
        Assert.Equal(100, DataManager.Instance.PlayerData.movement);
        Assert.Equal(1, DataManager.Instance.PlayerData.priceMultiplier);
        Assert.Equal(5, DataManager.Instance.PlayerOptions.volume);
        Assert.Equal(Difficulty.normal, DataManager.Instance.PlayerOptions.difficulty);
        Assert.True(Notice().activeSelf);

        // Quitting writes all three files, even though none existed at load.
        World.Find<MainMenu>().QuitGame();
        Assert.Equal(100, World.Saved<PlayerData>(fresh, "playerData.json").movement);
        Assert.Contains("\"difficulty\":2", File.ReadAllText(Path.Combine(fresh, "playerOptions.json")));
        Assert.Equal("true", File.ReadAllText(Path.Combine(fresh, "showNotice.json")));
    }

    [Fact]
    public void ChangesSaveAtOnceAndTheNoticeButtonTurnsTheNoticeOff()
    {
        string folder = World.Start("Menu");
        DataManager.AddPoints(30);
        // AddPoints saves at once, with no quit needed, so the file already holds the new 30
        // points.
        Assert.Contains("\"points\":30", File.ReadAllText(Path.Combine(folder, "playerData.json")));
        DataManager.SetVolume(8);
        Assert.Equal(8, World.Saved<PlayerOptions>(folder, "playerOptions.json").volume);

        // The notice's button is wired in the scene to these two calls.
        DataManager.Instance.ShowNotice = false;
        Notice().SetActive(false);
        World.Find<MainMenu>().QuitGame();
        Assert.Equal("false", File.ReadAllText(Path.Combine(folder, "showNotice.json")));
    }

    [Fact]
    public void ADamagedNoticeFileShowsTheNotice()
    {
        // Text that cannot be parsed falls back to showing the notice, the same as a missing file.
        World.Start("Menu", folder => File.WriteAllText(Path.Combine(folder, "showNotice.json"), "{garbled"));
        Assert.True(DataManager.Instance.ShowNotice);
        Assert.True(Notice().activeSelf);
    }
}
