/*
 * Checks the level's cannons, acid generators, barrels and trap doors, both in the normal view and
 * after a perspective flip. Hit fakes a physics collision by sending OnCollisionEnter with a
 * contact built by Host. StepUntil returns a T that was spawned while stepping. Flip refills mana
 * before pressing Perspective, so the flip is never refused for lack of mana.
 */
using UnityEngine;
using Xunit;

public class HazardTests
{
    /// <summary>
    /// The map's MeshCollider is the ground the hazards strike.
    /// </summary>
    private static MeshCollider Map() => World.Find<MeshCollider>();

    private static void Hit(Component target, Collider other)
        => target.gameObject.SendMessage("OnCollisionEnter", Host.Contact(other, target.transform.position));

    /// <summary>The first T made in the coming frames.</summary>
    private static T StepUntil<T>(int frames) where T : Component
    {
        // Destroying every existing T first means the search afterwards can only find one spawned
        // while stepping; DestroyImmediate makes the removal visible within the same frame.
        for (T old = World.Find<T>(); old != null; old = World.Find<T>()) Object.DestroyImmediate(old.gameObject);
        // Stops at the first frame in which a T exists, or after the given number of frames, in
        // which case the result is null.
        for (int i = 0; i < frames && World.Find<T>() == null; i++) Host.Step();
        return World.Find<T>();
    }

    private static void Flip()
    {
        World.Player().mana = 100;
        Host.Press("Perspective");
    }

    [Fact]
    public void CannonsAcidBarrelsAndTrapDoorsActAsHazardsAndRewards()
    {
        World.Start("Level");
        Host.Step();
        // A new cannon ball flies at speed 10 without gravity, and gravity turns on after 55
        // frames.
        CannonProjectile ball = StepUntil<CannonProjectile>(130);
        var ballBody = ball.GetComponent<Rigidbody>();
        Assert.False(ballBody.useGravity);
        Assert.Equal(10, ballBody.velocity.magnitude, 3);
        Host.Step(55);
        Assert.True(ballBody.useGravity);

        AcidDrop drop = StepUntil<AcidDrop>(130);
        Assert.Equal(10, drop.GetComponent<Rigidbody>().velocity.magnitude, 1);
        Vector3 at = drop.transform.position;
        // A drop striking the map leaves a pool at the drop's x and z, lifted to y 0.001.
        Hit(drop, Map());
        AcidPool pool = World.Find<AcidPool>();
        Assert.True(pool.transform.position == new Vector3(at.x, 0.001f, at.z));

        Flip();
        Host.Step();
        // In the flipped view a new drop starts still and without Rigidbody gravity, yet after one
        // step it moves toward -z.
        drop = StepUntil<AcidDrop>(130);
        Assert.Equal(Vector3.zero, drop.GetComponent<Rigidbody>().velocity);
        Assert.False(drop.GetComponent<Rigidbody>().useGravity);
        Host.Step();
        Assert.True(drop.GetComponent<Rigidbody>().velocity.z < 0, "the game's gravity pulls the drop down the side view");
        Barrel barrel = World.Find<Barrel>();
        // A barrel moving along -z that hits the map is destroyed, and its DestroyedBarrel pays 10
        // points when the player touches it.
        barrel.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -1);
        Host.Step();
        Hit(barrel, Map());
        Host.Step();
        Assert.True(barrel == null);
        World.Touch(World.Find<DestroyedBarrel>(), World.Player());
        Assert.Equal(10, DataManager.Instance.PlayerData.points);

        TrapDoor door = World.Find<TrapDoor>();
        // Moving the door 0.6 along -z opens it, and its coin pile adds 10 more points, for 20 in
        // total.
        door.transform.position += new Vector3(0, 0, -0.6f);
        Host.Step();
        World.Touch(door.coinPile.GetComponent<CoinPile>(), World.Player());
        Assert.Equal(20, DataManager.Instance.PlayerData.points);
    }

    [Fact]
    public void EarlyFlipsPassCannonBallsByAndDecalsBarrelsAndDoorsKeepTheirConditions()
    {
        World.Start("Level");
        Host.Step();
        Flip();
        // A ball made while flipped keeps gravity off after the flip back and gains it after 55
        // frames.
        var ball = Object.Instantiate(World.Field<GameObject>(World.Find<Cannon>(), "projectile")).GetComponent<Rigidbody>();
        Host.Step();
        Flip();
        Assert.False(ball.useGravity);
        Host.Step(55);
        Assert.True(ball.useGravity);

        Flip();
        AcidDrop drop = Object.Instantiate(World.Field<GameObject>(World.Find<AcidGenerator>(), "acidDrop")).GetComponent<AcidDrop>();
        Host.Step();
        // A drop that hits the map while the view is flipped is destroyed without leaving a pool.
        Hit(drop, Map());
        Host.Step();
        Assert.True(drop == null);
        Assert.Null(World.Find<AcidPool>());

        Barrel barrel = World.Find<Barrel>();
        // The barrel is hit once in the normal view and once flipped while falling along -z, and
        // it still survives.
        Hit(barrel, Map());
        Flip();
        barrel.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -1);
        Host.Step();
        Hit(barrel, Map());
        Host.Step();
        Assert.True(barrel != null);

        TrapDoor door = World.Find<TrapDoor>();
        // A move of only 0.4 does not open the door, so its coin pile pays nothing.
        door.transform.position += new Vector3(0, 0, -0.4f);
        Host.Step();
        World.Touch(door.coinPile.GetComponent<CoinPile>(), World.Player());
        Assert.Equal(0, DataManager.Instance.PlayerData.points);
    }
}
