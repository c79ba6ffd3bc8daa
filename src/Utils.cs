using System.Globalization;
using UnityEngine;

/// <summary>
/// Shared helpers; the random functions all use one seeded generator so a seed replays the same
/// sequence.
/// </summary>
public static class Utils
{
    public static int Seed { get; private set; }

    public static Vector3 To2D(Vector3 vector)
    {
        // Flattens onto the XZ plane; a purely vertical vector gives zero length and returns the
        // zero vector.
        return new Vector3(vector.x, 0, vector.z).normalized;
    }
    public static Vector3 Direction(Vector3 start, Vector3 end)
    {
        return -(start - end).normalized;
    }
    public static Vector3 Direction2D(Vector3 start, Vector3 end)
    {
        return To2D(Direction(start, end));
    }

    /// <summary>
    /// Check if raycast hits any object
    /// </summary>
    /// <param name="start">Start of the raycast</param>
    /// <param name="end">End of the raycast</param>
    /// <param name="mask">Layermask to check collision on</param>
    /// <param name="collisionInfo">Collision info whenever there is a hit</param>
    /// <param name="draw">Draw the raycast</param>
    /// <returns>True if there is a hit</returns>
    public static bool CheckForCollision(Vector3 start, Vector3 end, LayerMask mask, out CollisionInfo collisionInfo, bool draw = false)
    {
        // The ray length equals the start-to-end distance, so hits past end are ignored.
        Vector3 dir = Direction(start, end);
        float dist = Vector3.Distance(start, end);

        bool hit = Physics.Raycast(new Ray(start, dir), out RaycastHit raycastHit, dist, mask);
        
        if (hit)
        {
            collisionInfo = new CollisionInfo(hit, raycastHit.point, raycastHit.normal);
        }
        else
        {
            collisionInfo = null;
        }

        if (draw)
        {
            Color c = hit ? Color.green : Color.red;
            // The line stays visible for 10 seconds in the editor.
            Debug.DrawRay(start, dist * dir, c, 10f);
        }

        return hit;
    }
    /// <summary>
    /// Overload without colliisonInfo out
    /// </summary>
    /// <param name="start">Start of the raycast</param>
    /// <param name="end">End of the raycast</param>
    /// <param name="mask">Layermask to check collision on</param>
    /// <param name="draw">Draw the raycast</param>
    /// <returns>True if there is a hit</returns>
    public static bool CheckForCollision(Vector3 start, Vector3 end, LayerMask mask, bool draw = false)
    {
        return CheckForCollision(start, end, mask, out CollisionInfo _, draw);
    }

    // Helper functions
    public static string Str(float value, int dec = 0)
    {
        // Format -> forces format
        string format = "F" + dec;
        // Invariant culture keeps '.' as the decimal separator; "F1" turns 1.25 into "1.3" and
        // "F0" rounds to a whole number.
        return value.ToString(format, CultureInfo.InvariantCulture);
    }
    private static System.Random random;
    /// <summary>
    /// max is exclusive: RandomInt(0, 3) returns 0, 1 or 2.
    /// </summary>
    public static int RandomInt(int min, int max)
    {
        // Without a seed a random one is drawn, so results are not repeatable until SetRandomSeed
        // is called.
        if (random == null) { Debug.Log("Random is null"); SetRandomSeed(0); }
        return random.Next(min, max);
    }
    public static float RandomFloat(float min, float max)
    {
        if (random == null) { Debug.Log("Random is null"); SetRandomSeed(0); }
        // Result lies in [min, max), since NextDouble is below 1.
        return (float)random.NextDouble() * (max - min) + min;
    }
    public static Quaternion RandomRotation(float minRotation, float maxRotation, Axis axis)
    {
        Quaternion q = Quaternion.identity;
        float r = RandomFloat(minRotation, maxRotation);
        switch (axis)
        {
            case Axis.X: q *= Quaternion.AngleAxis(r, Vector3.right); break;
            case Axis.Y: q *= Quaternion.AngleAxis(r, Vector3.up); break;
            case Axis.Z: q *= Quaternion.AngleAxis(r, Vector3.forward); break;
        }
        return q;
    }
    public static void SetRandomSeed(int seedIn)
    {
        // Seed 0 means pick one from 1 to 999999, so the chosen Seed is never 0 and can be read
        // back to replay.
        if (seedIn == 0)
        {
            Seed = new System.Random().Next(1, 1000000);
        }
        else
        {
            Seed = seedIn;
        }
        random = new System.Random(Seed);
    }
}
