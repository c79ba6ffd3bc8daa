/*
 * Two scenarios drive the Level scene through the World and Host helpers: they press input actions
 * and walk the player into the exit portal, then read game statics and private fields. The first
 * climbs from level 1 to the boss level 5. The second checks what a perspective flip costs and
 * what it switches or clears.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class ProgressionTests
{
    /// <summary>
    /// Picks up the map's mesh object so the portal test can check that the old map is destroyed
    /// and a new one with triangles takes its place.
    /// </summary>
    private static GameObject MapMesh() => World.Find<MeshCollider>().gameObject;

    [Fact]
    public void TheOpenExitPortalRaisesTheLevelAndEveryFifthLevelIsShutUntilTheBossDies()
    {
        World.Start("Level");
        Host.Step();
        GameObject statsPanel = World.Field<GameObject>(World.Find<PlayerStats>(), "playerStatsPanel");
        Host.Press("Stats");
        Host.Press("Perspective");
        // Both the stats panel and the flip are turned on first, so the portal test can show that
        // entering the portal resets both.
        Assert.True(statsPanel.activeSelf && FlipManager.flipped);
        GameObject oldMesh = MapMesh();

        World.EnterExitPortal();
        Assert.False(FlipManager.flipped);
        Assert.Equal(2, LevelManager.CurrentLevel);
        // For level 2 the multiplier is 1.1; the comparison is to four decimal places, so float
        // rounding cannot fail it.
        Assert.Equal(1.1f, LevelManager.Multiplier, 4);
        Assert.Equal("2", World.Field<TextMeshProUGUI>(World.Find<LevelCounter>(), "levelText").text);
        Assert.False(statsPanel.activeSelf);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the
        // previous map object was destroyed.
        Assert.True(oldMesh == null);
        Assert.NotEmpty(MapMesh().GetComponent<MeshCollider>().sharedMesh.triangles);

        // Three more portals take the level from 2 to 5, since each portal raises the level by
        // one.
        for (int level = 3; level <= 5; level++) World.EnterExitPortal();
        Assert.True(LevelManager.IsBossLevel);
        Transform enemies = World.Find<EnemySpawner>().transform;
        // On the boss level the spawner holds exactly one child, and that child is a BlackKnight.
        Assert.Equal(1, enemies.childCount);
        Assert.NotNull(enemies.GetChild(0).GetComponent<BlackKnight>());
        MeshRenderer portal = World.Find<ExitPortal>().GetComponentInChildren<MeshRenderer>();
        // A disabled portal renderer is how the test sees that the portal is shut.
        Assert.False(portal.enabled);

        float mana = World.Player().mana;
        Host.Press("Perspective");
        Assert.False(FlipManager.flipped);
        // On the boss level the perspective key is refused and costs no mana.
        Assert.Equal(mana, World.Player().mana);

        World.EnterExitPortal();
        // The shut portal does nothing while the boss lives, so the level stays at 5.
        Assert.Equal(5, LevelManager.CurrentLevel);
    }

    [Fact]
    public void ThePerspectiveKeyFlipsForHalfTheManaShowsTheOtherCameraAndClearsTheFlatHazards()
    {
        World.Start("Level");
        Host.Step();
        PlayerController player = World.Player();
        CameraManager cameras = World.Find<CameraManager>();
        GameObject normalCamera = World.Field<GameObject>(cameras, "camera1");
        GameObject flippedCamera = World.Field<GameObject>(cameras, "camera2");
        // Copies of an acid drop, an acid pool, barrel debris and an enemy projectile give the
        // flip something to clear.
        GameObject drop = Object.Instantiate(World.Field<GameObject>(World.Find<AcidGenerator>(), "acidDrop"));
        GameObject pool = Object.Instantiate(World.Field<GameObject[]>(drop.GetComponent<AcidDrop>(), "acidDecals")[0]);
        GameObject debris = Object.Instantiate(World.Field<GameObject>(World.Find<Barrel>(), "destroyedBarrel"));
        GameObject ball = Object.Instantiate(World.Field<GameObject>(World.Find<EnemyRangedNormal>(), "projectile"));
        EnemyParent enemy = World.Find<EnemyParent>();
        GameObject normalBody = World.Field<GameObject>(enemy, "normalChild");
        GameObject flippedBody = World.Field<GameObject>(enemy, "flippedChild");
        // Placed at (3, 0, 4) so that the flipped body is expected at (3, 1, 4): same x and z,
        // with y at 1.
        normalBody.transform.position = new Vector3(3, 0, 4);

        // With 40 mana the flip is refused and nothing is spent; with 100 it costs half, leaving
        // 50.
        player.mana = 40;
        Host.Press("Perspective");
        Assert.False(FlipManager.flipped);
        Assert.Equal(40, player.mana);

        player.mana = 100;
        Host.Press("Perspective");
        Assert.True(FlipManager.flipped);
        Assert.Equal(50, player.mana);
        Assert.False(normalCamera.activeSelf);
        Assert.True(flippedCamera.activeSelf);
        Assert.True(flippedBody.activeSelf && !normalBody.activeSelf);
        Assert.True(flippedBody.transform.position == new Vector3(3, 1, 4));
        Assert.NotNull(World.Find<Burst>());
        // Unity destroys objects only after the current frame, so a step is needed before they
        // read as null.
        Host.Step();
        Assert.True(drop == null && pool == null && debris == null && ball == null);

        player.mana = 100;
        Host.Press("Perspective");
        Assert.False(FlipManager.flipped);
        Assert.True(normalCamera.activeSelf && normalBody.activeSelf);
    }
}
