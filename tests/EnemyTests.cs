/*
 * Drives enemies in a started "Level" scene one frame at a time with Host, reading their private
 * fields through World. Each test steps once after World.Start and then uses Enemy<T> to move one
 * enemy and the player together to x 1000, away from the rest of the level. The tests then check
 * waking on sight, chasing, the attack window opened and closed by messages to the enemy's model,
 * damage from projectiles, and what a perspective flip does to the normal and flipped bodies.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests
{
    /// <summary>An enemy of the given kind moved out of the cave to x, with the player 10 further along.</summary>
    private static EnemyParent Enemy<T>(float x = 1000) where T : EnemyBase
    {
        // World.Enemy<T> yields the EnemyBase body, and its parent carries the EnemyParent that
        // owns the normalChild and flippedChild bodies read later.
        EnemyParent enemy = World.Enemy<T>().transform.parent.GetComponent<EnemyParent>();
        enemy.transform.position = new Vector3(x, 0, 0);
        World.Player().GetComponent<Rigidbody>().position = new Vector3(x + 10, 0, 0);
        return enemy;
    }

    /// <summary>
    /// The tests open and close the attack window by sending DoAttack and EnableAttack to this
    /// object, which is the child carrying SendEvent.
    /// </summary>
    private static GameObject Model(GameObject body) => body.GetComponentInChildren<SendEvent>().gameObject;

    [Fact]
    public void AnEnemyWakesOnSightChasesAttacksInItsWindowAndDiesOnProjectiles()
    {
        World.Start("Level");
        Host.Step();
        EnemyParent enemy = Enemy<EnemyMeleeNormal>();
        GameObject body = World.Field<GameObject>(enemy, "normalChild");
        var agent = body.GetComponent<NavMeshAgent>();
        // One step with the player 10 units away and nothing in between is enough for the enemy to
        // wake.
        Host.Step();
        Assert.True(enemy.active);
        // After 120 frames the body is expected to be within 5 units of the player with its
        // NavMeshAgent off, which the test treats as the enemy being in its attack.
        Host.Step(120);
        Assert.True(Vector3.Distance(body.transform.position, World.Player().transform.position) < 5);
        Assert.False(agent.enabled);
        Vector3 stopped = body.transform.position;
        World.Player().GetComponent<Rigidbody>().position += new Vector3(15, 0, 0);
        Host.Press("Perspective");
        Host.Step();
        // Flips cost mana, so mana is refilled between the two Perspective presses and the second
        // flip is not refused.
        World.Player().mana = 100;
        Host.Press("Perspective");
        Host.Step(30);
        Assert.True(body.transform.position.x > stopped.x + 1, "a flip mid-attack ends the attack");

        Collider weapon = World.Field<Collider>(body.GetComponent<EnemyBase>(), "attackCollider");
        // DoAttack turns the weapon collider on, and EnableAttack turns it off and gives movement
        // back to the agent.
        Model(body).SendMessage("DoAttack");
        Assert.True(weapon.enabled);
        Model(body).SendMessage("EnableAttack");
        Assert.False(weapon.enabled);
        Assert.True(agent.enabled);

        // A 60-damage shot leaves 40 health, so the second hit takes health to -20, which marks
        // the enemy dead and turns off its collider and agent.
        Projectile shot = World.Shot(60);
        World.Touch(body.GetComponent<EnemyBase>(), shot);
        Assert.Equal(40, enemy.health);
        World.Touch(body.GetComponent<EnemyBase>(), shot);
        Assert.True(enemy.dead);
        Assert.False(body.GetComponent<Collider>().enabled || agent.enabled);
        // Raising timeScale to 10 lets the dead body's removal happen within 101 frames, and
        // Unity's == null then reports the destroyed object.
        Time.timeScale = 10;
        Host.Step(101);
        Assert.True(body == null);
    }

    [Fact]
    public void AWallBetweenKeepsAnEnemyIdleUntilTheLineIsClear()
    {
        World.Start("Level");
        Host.Step();
        EnemyParent enemy = Enemy<EnemyMeleeNormal>();
        // A 1x4x4 box on the Wall layer at x 1005 sits between the enemy at 1000 and the player at
        // 1010.
        var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Wall") };
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 4, 4);
        wall.transform.position = new Vector3(1005, 0, 0);
        Host.Step(5);
        Assert.False(enemy.active);
        // DestroyImmediate removes the wall at once, so the very next step already sees a clear
        // line.
        Object.DestroyImmediate(wall);
        Host.Step();
        Assert.True(enemy.active);
    }

    [Fact]
    public void RangedVolleysFollowTheViewAndADeadEnemyGoesOnAFlip()
    {
        World.Start("Level");
        Host.Step();
        EnemyParent enemy = Enemy<EnemyRangedNormal>();
        Host.Step();
        // One DragonBall at speed 25 comes from the normal ranged body.
        Model(World.Field<GameObject>(enemy, "normalChild")).SendMessage("DoAttack");
        Assert.Equal(25, World.Find<DragonBall>().GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Single(GameObject.FindGameObjectsWithTag("DragonBall"));

        Host.Press("Perspective");
        Host.Step();
        GameObject flipped = World.Field<GameObject>(enemy, "flippedChild");
        // The flipped body's attack adds nothing at once, and after 25 frames there are three
        // balls, each at speed 15.
        Model(flipped).SendMessage("DoAttack");
        Assert.Single(GameObject.FindGameObjectsWithTag("DragonBall"));
        Host.Step(25);
        GameObject[] balls = GameObject.FindGameObjectsWithTag("DragonBall");
        Assert.Equal(3, balls.Length);
        Assert.All(balls, b => Assert.Equal(15, b.GetComponent<Rigidbody>().velocity.magnitude, 3));

        // A 1000-damage shot kills the flipped body, and flipping back afterwards removes the
        // whole enemy parent.
        World.Touch(flipped.GetComponent<EnemyBase>(), World.Shot(1000));
        World.Player().mana = 100;
        Host.Press("Perspective");
        Host.Step();
        Assert.True(enemy == null);
    }
}
