/*
 * Plays the "Level" scene and drives the player through Host input to check movement and facing,
 * side-view jumps and levitation, and staff attacks. It also covers picking up, showing and
 * dropping items, damage from each source, game over, and damage scaled by difficulty and level.
 * Staff copies one of the barrel's item prefabs, and Ledge builds ground just under the player for
 * the flipped view. The damage tests copy the game's random draws with a System.Random on the same
 * seed as Utils, so they can predict when a hit is doubled.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    private static PlayerController StartLevel()
    {
        World.Start("Level");
        Host.Step();
        return World.Player();
    }

    /// <summary>A staff from the barrels' items, lying in the level.</summary>
    private static GameObject Staff(string itemName)
        => Object.Instantiate(World.Field<GameObject[]>(World.Find<Barrel>(), "items").First(i => i.name == itemName));

    /// <summary>A ledge tagged Object just below the player along -z, the side view's down.</summary>
    private static GameObject Ledge(PlayerController player)
    {
        var ledge = new GameObject("Ledge") { tag = "Object" };
        // The box is 0.7 deep and centred 0.65 along -z, so its top face lies 0.3 below the
        // player's position.
        ledge.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.7f);
        ledge.transform.position = player.transform.position + new Vector3(0, 0, -0.65f);
        return ledge;
    }

    [Fact]
    public void MovementPushesByTheStatTowardTheMouseAndManaRefills()
    {
        PlayerController player = StartLevel();
        var body = player.GetComponent<Rigidbody>();
        body.velocity = Vector3.zero;
        // A diagonal input of (1,1) moves along x and z equally, and in one step reaches a speed
        // of 100 × 1.2 × fixedDeltaTime.
        Host.SetValue("Movement", new Vector2(1, 1));
        Host.SetValue("MousePosition", new Vector2(960, 540));
        Host.Step();
        Assert.Equal(100 * 1.2f * Time.fixedDeltaTime, body.velocity.magnitude, 3);
        Assert.Equal(body.velocity.x, body.velocity.z, 3);

        Host.SetValue("Movement", Vector2.zero);
        Host.Step(30);
        // The test expects this mouse position to aim at the world origin, and after 30 frames the
        // player faces that way.
        Vector3 towardMouse = Utils.Direction2D(player.transform.position, Vector3.zero);
        Assert.True(Vector3.Dot(player.transform.forward, towardMouse) > 0.99f);

        player.mana = 10;
        Host.Step();
        // One step refills mana by 0.05 to 0.5, while peaceful difficulty fills it to 100 at once.
        Assert.InRange(player.mana, 10.05f, 10.5f);
        DataManager.SetDifficulty(Difficulty.peaceful);
        Host.Step();
        Assert.Equal(100, player.mana);
    }

    [Fact]
    public void InTheSideViewJumpsAreBufferedAndTakeCoyoteStepsAndLevitationDrainsMana()
    {
        PlayerController player = StartLevel();
        var body = player.GetComponent<Rigidbody>();
        // At x 1000 the player is away from the map, so the only ground is the test's ledges, and
        // after the flip -z is down.
        body.position = new Vector3(1000, 0, 0);
        Host.Press("Perspective");
        GameObject ledge = Ledge(player);
        Host.Step();
        body.velocity = Vector3.zero;
        Host.Press("Jump");
        Host.Step();
        // A jump from the ledge pushes toward +z.
        Assert.True(body.velocity.z > 0, "a grounded jump pushes along +z");

        Object.DestroyImmediate(ledge);
        Host.Step(20);
        ledge = Ledge(player);
        // Standing on a ledge for one step grounds the player; after removing it, 12 steps pass
        // the coyote window, so a jump pressed then has no effect.
        Host.Step();
        Object.DestroyImmediate(ledge);
        Host.Step(12);
        body.velocity = Vector3.zero;
        Host.Press("Jump");
        Host.Step(3);
        Assert.True(body.velocity.z < 0, "no jump in the air once the coyote steps are over");
        ledge = Ledge(player);
        Host.Step();
        // The buffered press is still pending, so landing on a new ledge jumps, and the z velocity
        // stays above the threshold.
        Assert.True(body.velocity.z > -3 * 190 * Time.fixedDeltaTime, "the buffered press jumps on landing");

        Object.DestroyImmediate(ledge);
        Host.Step(20);
        body.velocity = Vector3.zero;
        ledge = Ledge(player);
        Host.Step();
        Object.DestroyImmediate(ledge);
        Host.Step(4);
        body.velocity = Vector3.zero;
        Host.Press("Jump");
        Host.Step();
        // A press 4 steps after leaving still jumps, so the coyote window is at least 4 steps long
        // and ends before 12.
        Assert.True(body.velocity.z > 0, "a jump within the coyote steps after leaving the ledge");

        Host.Step(20);
        body.velocity = Vector3.zero;
        player.mana = 100;
        Host.Press("Levitate");
        Host.Step(10);
        // Ten frames of levitation cost 10 mana and push toward +z, and mana stays at 90 for the
        // two frames after release.
        Assert.Equal(90, player.mana, 3);
        Assert.True(body.velocity.z > 0, "levitation outweighs gravity");
        Host.Release("Levitate");
        Host.Step(2);
        Assert.Equal(90, player.mana, 3);
    }

    [Fact]
    public void WithAStaffAttackFiresAlongTheAimThenWaitsAndShotsVanish()
    {
        PlayerController player = StartLevel();
        Host.SetValue("MousePosition", new Vector2(960, 540));
        Host.Press("Attack");
        // Without a staff, attacking creates no projectile.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Projectile"));

        // Touching a Fire Staff equips it, and its shot does 100 damage and flies at speed 20
        // along the player's aim, flattened by To2D.
        World.Touch(player, Staff("Fire Staff"));
        Host.Press("Attack");
        Projectile shot = World.Find<Projectile>();
        Assert.Equal(100, shot.damage);
        Vector3 velocity = shot.GetComponent<Rigidbody>().velocity;
        Assert.Equal(0.2f * 100, velocity.magnitude, 3);
        Vector3 aim = Utils.To2D(player.GetLookDirection(shot.transform.position));
        Assert.True(Vector3.Dot(velocity.normalized, aim) > 0.999f);

        Host.Step(5);
        // The Show message makes a ProjectileDisplay follow the shot, and its distance to the shot
        // shrinks.
        player.gameObject.SendMessage("Show");
        ProjectileDisplay display = World.Find<ProjectileDisplay>();
        Assert.Same(shot.gameObject, display.target);
        float gap = Vector3.Distance(display.transform.position, shot.transform.position);
        Host.Step(3);
        Assert.True(Vector3.Distance(display.transform.position, shot.transform.position) < gap);

        // A press 8 frames after the first shot adds nothing, while one 25 frames later fires a
        // second shot.
        Host.Press("Attack");
        Assert.Single(GameObject.FindGameObjectsWithTag("Projectile"));
        Host.Step(25);
        Host.Press("Attack");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Projectile").Length);

        // After 260 frames every shot is gone, and a shot touching the map is removed on the next
        // step.
        Host.Step(260);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Projectile"));
        Host.Press("Attack");
        World.Touch(World.Find<Projectile>(), World.Find<MeshCollider>());
        Host.Step();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Projectile"));

        Host.Step(25);
        Host.Press("Pause");
        // Back in the lobby, the attack press makes no projectile.
        World.Find<LevelMenu>().GoLobby();
        Host.Step(2);
        Host.Press("Attack");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Projectile"));
    }

    [Fact]
    public void ABarrelInReachTurnsIntoAStaffThatIsPickedUpShownAndDropped()
    {
        PlayerController player = StartLevel();
        GameObject statsPanel = World.Field<GameObject>(World.Find<PlayerStats>(), "playerStatsPanel");
        WeaponStats weaponStats = World.Find<WeaponStats>();
        GameObject weaponPanel = World.Field<GameObject>(weaponStats, "weaponStatPanel");
        GameObject[] displays = World.Field<GameObject[]>(player.GetComponent<PlayerInteraction>(), "itemDisplays");
        Barrel barrel = World.Find<Barrel>();

        // Touching a barrel and pressing Interact destroys it and leaves a PrimaryItem whose stats
        // name the staff.
        World.Touch(player, barrel);
        Host.Press("Interact");
        Host.Step();
        Assert.True(barrel == null);
        PrimaryItem staff = World.Find<PrimaryItem>();
        string staffName = staff.stats.itemName;

        // Picking the staff up destroys it, and the one active item display carries the staff's
        // name.
        World.Touch(player, staff);
        Host.Step();
        Assert.True(staff == null);
        Assert.Equal(staffName, displays.Single(d => d.activeSelf).name);
        Host.Press("Stats");
        Assert.True(statsPanel.activeSelf && weaponPanel.activeSelf);
        Assert.Equal(staffName, World.Field<TextMeshProUGUI>(weaponStats, "itemName").text);

        // Drop hides every item display and the weapon panel, and pressing Stats again closes the
        // stats panel.
        Host.Press("Drop");
        Assert.DoesNotContain(displays, d => d.activeSelf);
        Assert.False(weaponPanel.activeSelf);
        Host.Press("Stats");
        Assert.False(statsPanel.activeSelf);
    }

    [Fact]
    public void ASecondStaffIsIgnoredWhileOneIsHeldAndAnUnknownItemThrows()
    {
        PlayerController player = StartLevel();
        GameObject[] displays = World.Field<GameObject[]>(player.GetComponent<PlayerInteraction>(), "itemDisplays");
        World.Touch(player, Staff("Water Staff"));
        GameObject fire = Staff("Fire Staff");
        // While the Water Staff is held, a Fire Staff staying in the trigger is not picked up.
        World.Touch(player, fire, "OnTriggerStay");
        Host.Step();
        Assert.True(fire != null);
        Assert.Equal("Water Staff", displays.Single(d => d.activeSelf).name);

        Host.Press("Drop");
        fire.GetComponent<PrimaryItem>().stats = new PrimaryStats("Stick", 1, 1, 1);
        // After Drop, touching an item named Stick throws, and World.Touch reports it as an
        // XunitException with that message.
        var thrown = Assert.Throws<Xunit.Sdk.XunitException>(() => World.Touch(player, fire));
        Assert.Contains("Invalid item name.", thrown.Message);
    }

    [Fact]
    public void HitsFromEverySourceLowerHealthAndZeroHealthEndsTheGame()
    {
        PlayerController player = StartLevel();
        PlayerHit hit = player.GetComponent<PlayerHit>();
        Slider healthBar = World.Field<Slider>(World.Find<HPFill>(), "slider");
        Slider manaBar = World.Field<Slider>(World.Find<ManaFill>(), "slider");
        player.mana = 30;
        Host.Step();
        // With 30 mana the mana bar shows 0.3 after a step, and the health bar is full.
        Assert.Equal(player.mana / 100, manaBar.value, 4);
        Assert.Equal(1, healthBar.value);

        var knight = Object.Instantiate(World.Field<GameObject>(World.Find<EnemySpawner>(), "bossPrefab")).GetComponent<BlackKnight>();
        // The damages are set to 3, 4 and 6 so that each hit has a known size.
        knight.attack1.attackDamage = 3;
        knight.attack3.attackDamage = 4;
        var explosion = Object.Instantiate(World.Field<GameObject>(knight, "explosionPrefab")).GetComponent<Explosion>();
        explosion.damage = 6;
        EnemyBase melee = World.Enemy<EnemyMeleeNormal>();
        GameObject ball = Object.Instantiate(World.Field<GameObject>(World.Find<EnemyRangedNormal>(), "projectile"));
        GameObject cannonBall = Object.Instantiate(World.Field<GameObject>(World.Find<Cannon>(), "projectile"));
        cannonBall.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
        GameObject drop = Object.Instantiate(World.Field<GameObject>(World.Find<AcidGenerator>(), "acidDrop"));
        GameObject pool = Object.Instantiate(World.Field<GameObject[]>(drop.GetComponent<AcidDrop>(), "acidDecals")[0]);

        Utils.SetRandomSeed(11);
        var dice = new System.Random(11);
        float health = 100;
        // Each hit lowers the expected health by its damage, doubled when the copied draw is 0; a
        // 3 from 100 gives 97, or 94 when doubled. The bar must show health divided by 100.
        void Expect(float damage)
        {
            health -= damage * (dice.Next(0, 10) == 0 ? 2 : 1);
            Assert.Equal(health, hit.health, 3);
            Assert.Equal(health / 100, healthBar.value, 4);
        }
        // Each knight attack is started before its weapon or body touches the player.
        knight.attack1.StartAttack(knight);
        World.Touch(player, knight.GetComponentInChildren<KnightWeapon>());
        Expect(3);
        knight.attack3.StartAttack(knight);
        World.Touch(player, knight.GetComponentInChildren<KnightBody>());
        Expect(4);
        World.Touch(player, explosion.transform.GetChild(0));
        Expect(6);
        World.Touch(player, ball);
        Expect(10);
        // A cannon ball moving at 5 along z deals 20, a drop deals 10 and a pool deals 0.5 per
        // stay.
        player.gameObject.SendMessage("OnCollisionEnter", Host.Contact(cannonBall.GetComponent<Collider>(), player.transform.position));
        Expect(20);
        player.gameObject.SendMessage("OnCollisionEnter", Host.Contact(drop.GetComponent<Collider>(), player.transform.position));
        Expect(10);
        World.Touch(player, pool, "OnTriggerStay");
        Expect(0.5f);
        Assert.False(World.Field<GameObject>(hit, "gameOverMenu").activeSelf);

        // The melee weapon, opened with DoAttack and set to 100 damage, takes health to zero or
        // below. That opens the game-over menu, stops time and turns PauseManager off, so Pause no
        // longer restarts time.
        melee.attackDamage = 100;
        melee.GetComponentInChildren<SendEvent>().gameObject.SendMessage("DoAttack");
        World.Touch(player, melee.GetComponentInChildren<EnemyWeapon>());
        Assert.True(hit.health <= 0);
        Assert.True(World.Field<GameObject>(hit, "gameOverMenu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(PauseManager.active);
        Host.Press("Pause");
        Assert.Equal(0, Time.timeScale);

        // Going to the lobby from the game-over menu brings time back to 1.
        World.Field<GameObject>(hit, "gameOverMenu").GetComponent<LevelMenu>().GoLobby();
        Host.Step();
        Assert.Equal(("Lobby", 1f), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Time.timeScale));
    }

    [Fact]
    public void DamageScalesWithDifficultyAndLevelAndSlowCannonBallsDoNone()
    {
        PlayerController player = StartLevel();
        // After the exit portal, the expected damage is the ball's 10 × 1.1 × the difficulty
        // factor. On hard that is 22, or 44 when doubled, and on peaceful it is 0.
        World.EnterExitPortal();
        PlayerHit hit = player.GetComponent<PlayerHit>();
        GameObject ballPrefab = World.Field<GameObject>(World.Find<EnemyRangedNormal>(), "projectile");
        Utils.SetRandomSeed(5);
        var dice = new System.Random(5);
        foreach ((Difficulty difficulty, float factor) in new[] { (Difficulty.hard, 2f), (Difficulty.easy, 0.5f), (Difficulty.peaceful, 0f), (Difficulty.normal, 1f) })
        {
            DataManager.SetDifficulty(difficulty);
            float before = hit.health;
            World.Touch(player, Object.Instantiate(ballPrefab));
            float expected = 10 * 1.1f * factor * (dice.Next(0, 10) == 0 ? 2 : 1);
            Assert.Equal(before - expected, hit.health, 3);
        }

        float health = hit.health;
        GameObject cannonBall = Object.Instantiate(World.Field<GameObject>(World.Find<Cannon>(), "projectile"));
        // A cannon ball moving at only 1 does no damage and is gone after a step.
        cannonBall.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 1);
        player.gameObject.SendMessage("OnCollisionEnter", Host.Contact(cannonBall.GetComponent<Collider>(), Vector3.zero));
        Host.Step();
        Assert.Equal(health, hit.health);
        Assert.True(cannonBall == null);
    }
}
