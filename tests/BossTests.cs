/*
 * Plays one long boss scenario through the World and Host helpers. It reaches the knight's level
 * and lets the knight close in on a player held still. It waits for an Explosion that carries
 * attack2's damage, then hits the knight so the world flips and a Dragon chases. It climbs again
 * from the lobby to count dragon kills until the world flips back, and checks that two lethal hits
 * raise one OnDeath and show the exit portal.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class BossTests
{
    [Fact]
    public void TheKnightAttacksInRangeHandsOverToDragonsAtHalfHealthAndOpensThePortalWhenItDies()
    {
        World.Start("Level");
        Host.Step();
        for (int level = 2; level <= 5; level++) World.EnterExitPortal();
        BlackKnight knight = World.Find<BlackKnight>();
        Transform player = World.Player().transform;
        player.GetComponent<Rigidbody>().position = knight.transform.position + new Vector3(25, 0, 0);
        // With Gravity off the player stays where it was put, so the distance falling below 25
        // comes from the knight walking toward it over the 60 steps.
        player.GetComponent<Gravity>().enabled = false;

        Host.Step(60);
        Assert.InRange(Vector3.Distance(knight.transform.position, player.position), 8, 24);
        Assert.True(Vector3.Dot(knight.transform.forward, (player.position - knight.transform.position).normalized) > 0.9f, "the knight faces the player it walks to");
        Assert.False(knight.attack2.active);
        Assert.True(knight.attack1.active && knight.attack3.active);
        // Steps until an Explosion exists, sleeping between steps and giving up after five seconds
        // of real time.
        var clock = Stopwatch.StartNew();
        while (World.Find<Explosion>() == null && clock.ElapsedMilliseconds < 5000)
        {
            Host.Step();
            Thread.Sleep(5);
        }
        Assert.Equal(knight.attack2.attackDamage, World.Find<Explosion>().damage);

        Projectile shot = World.Shot(800);
        World.Touch(knight, shot);
        Assert.True(FlipManager.flipped);
        Assert.False(knight.gameObject.activeSelf);
        Dragon dragon = World.Find<Dragon>();
        float gap = Vector3.Distance(dragon.transform.position, player.position);
        Host.Step(30);
        Assert.True(Vector3.Distance(dragon.transform.position, player.position) < gap);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("DragonBall"));

        Host.Press("Pause");
        World.Find<LevelMenu>().GoLobby();
        Host.Step();
        World.Touch(World.Find<Cave>(), World.Player());
        Host.Step(2);
        for (int level = 2; level <= 5; level++) World.EnterExitPortal();
        knight = World.Find<BlackKnight>();
        shot = World.Shot(800);
        World.Touch(knight, shot);
        Assert.True(FlipManager.flipped);

        int killed = 0;
        // At most 20 rounds keep the loop finite; the first dragon is touched twice, so exactly 10
        // kills also shows that a repeated hit on one dragon is not counted.
        for (; World.Find<Dragon>() is Dragon next && killed < 20; killed++)
        {
            Assert.True(FlipManager.flipped, "the dragons left behind and a double hit count no kill");
            World.Touch(next, shot);
            if (killed == 0) World.Touch(next, shot);
            Host.Step();
        }
        Assert.Equal(10, killed);
        Assert.False(FlipManager.flipped);
        Assert.True(knight.gameObject.activeSelf);

        MeshRenderer portal = World.Find<ExitPortal>().GetComponentInChildren<MeshRenderer>();
        Assert.False(portal.enabled);
        shot.damage = 1000;
        int deaths = 0;
        Action died = () => deaths++;
        BlackKnight.OnDeath += died;
        // The second lethal hit must not raise OnDeath again, which the count of one checks.
        World.Touch(knight, shot);
        World.Touch(knight, shot);
        BlackKnight.OnDeath -= died;
        Assert.Equal(1, deaths);
        Assert.True(portal.enabled);
        FlipManager.Flip();
        Host.Step();
        Assert.True(knight == null);
    }
}
