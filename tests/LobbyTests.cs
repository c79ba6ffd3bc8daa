/*
 * Runs the "Lobby" scene with a playerData.json that is written into the save folder before the
 * scene starts. It then checks the shop and its stat purchases, pausing, refused flips, and the
 * cave that leads to the level. StartLobby hands World.Start a callback that receives the folder,
 * and Text reads the text of a TextMeshProUGUI field.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyTests
{
    private static string StartLobby(string playerData)
        => World.Start("Lobby", folder => File.WriteAllText(Path.Combine(folder, "playerData.json"), playerData));

    private static string Text(Component owner, string field) => World.Field<TextMeshProUGUI>(owner, field).text;

    [Fact]
    public void TheShopOpensAsThePlayerEntersSellsStatsAndClosesAsItLeaves()
    {
        StartLobby("{\"points\":100,\"damage\":1,\"attack\":1,\"movement\":100,\"jump\":100,\"levitation\":100,\"health\":100,\"mana\":100,\"priceMultiplier\":1}");
        Shop shop = World.Find<Shop>();
        GameObject panel = World.Field<GameObject>(shop, "shopPanel");
        CoinCounter counter = World.Find<CoinCounter>();
        Assert.Equal("100", Text(counter, "counterText"));

        // Entering the shop's trigger opens the panel, which shows damage 1.0 priced at 10.
        World.Touch(shop, World.Player());
        Assert.True(panel.activeSelf);
        ShopMenu menu = panel.GetComponent<ShopMenu>();
        Assert.Equal("1.0", Text(menu, "damageText"));
        Assert.Equal("10", Text(menu, "damagePriceText"));

        // With 100 points and multiplier 1, buying damage costs 10 and raises the multiplier to
        // 1.1, so buying movement then costs 11. That leaves 79 points, multiplier 1.2 and a
        // health price of 12, while damage goes from 1 to 1.1 and movement from 100 to 110.
        menu.BuyStat(0);
        menu.BuyStat(2);
        PlayerData data = DataManager.Instance.PlayerData;
        Assert.Equal((1.1f, 110f, 79, 1.2f), (data.damage, data.movement, data.points, data.priceMultiplier));
        Assert.Equal("1.1", Text(menu, "damageText"));
        Assert.Equal("110", Text(menu, "movementText"));
        Assert.Equal("12", Text(menu, "healthPriceText"));
        Assert.Equal("79", Text(counter, "counterText"));

        // Leaving the trigger closes the panel again.
        World.Touch(shop, World.Player(), "OnTriggerExit");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void PurchasesAreRefusedWithoutPointsOrForUnknownStatsAndMaxedStatsHideTheirRow()
    {
        StartLobby("{\"points\":15,\"damage\":2,\"attack\":1,\"movement\":200,\"jump\":100,\"levitation\":100,\"health\":100,\"mana\":100,\"priceMultiplier\":2}");
        PlayerData data = DataManager.Instance.PlayerData;

        // Neither call changes points, health or the multiplier: the first cannot be paid from 15
        // points, and 99 is no known stat.
        DataManager.AddStat(PlayerStat.health, 10, 20);
        DataManager.AddStat((PlayerStat)99, 10, 5);
        Assert.Equal((15, 100f, 2f), (data.points, data.health, data.priceMultiplier));

        Shop shop = World.Find<Shop>();
        World.Touch(shop, World.Player());
        ShopMenu menu = World.Find<ShopMenu>();
        // Movement is already at 200, so its price row and button are hidden, while jump at 100
        // keeps its button.
        Assert.False(World.Field<TextMeshProUGUI>(menu, "movementPriceText").transform.parent.gameObject.activeSelf);
        Assert.False(World.Field<GameObject>(menu, "movementButton").activeSelf);
        Assert.True(World.Field<GameObject>(menu, "jumpButton").activeSelf);
        // With 15 points at multiplier 2, buying attack is refused, and attack stays at 1.
        menu.BuyStat(1);
        Assert.Equal(1, data.attack);
        // A stat index outside those the menu knows throws.
        Assert.Throws<Exception>(() => menu.BuyStat(7));
    }

    [Fact]
    public void TheLobbyPausesRefusesAFlipAndItsCaveLeadsToTheLevel()
    {
        StartLobby("{\"points\":0,\"damage\":1,\"attack\":1,\"movement\":100,\"jump\":100,\"levitation\":100,\"health\":100,\"mana\":100,\"priceMultiplier\":1}");
        PlayerController player = World.Player();
        Host.Step(5);
        // The lobby refuses the flip and takes no mana for it.
        Host.Press("Perspective");
        Assert.False(FlipManager.flipped);
        Assert.Equal(100, player.mana);

        GameObject pauseMenu = World.Field<GameObject>(World.Find<PauseManager>(), "pauseMenu");
        // Pause stops time and shows the menu, and Resume restores time to 1 and hides the menu.
        Host.Press("Pause");
        Assert.Equal((0f, true), (Time.timeScale, pauseMenu.activeSelf));
        pauseMenu.GetComponent<LobbyMenu>().Resume();
        Assert.Equal((1f, false), (Time.timeScale, pauseMenu.activeSelf));

        // Touching the cave loads Level within two steps, where the flip works again.
        World.Touch(World.Find<Cave>(), World.Player());
        Host.Step(2);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Host.Press("Perspective");
        Assert.True(FlipManager.flipped, "the lobby's flip handler went with its player");

        // An empty JSON object is still enough to start the lobby.
        StartLobby("{}");
        Host.Press("Pause");
        World.Find<LobbyMenu>().GoMenu();
        Host.Step();
        Assert.Equal(("Menu", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));

        StartLobby("{}");
        Host.Press("Pause");
        World.Find<LobbyMenu>().QuitGame();
        // After QuitGame, the test expects Host.Run(5) to return 0.
        Assert.Equal(0, Host.Run(5));
    }
}
