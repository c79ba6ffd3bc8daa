/*
 * Holds one raycast result: whether something was hit, the hit point and the surface normal there.
 */
using UnityEngine;

public class CollisionInfo
{
    public readonly bool hit;
    public readonly Vector3 position;
    public readonly Vector3 surfaceNormal;

    public CollisionInfo(bool hit, Vector3 position, Vector3 surfaceNormal)
    {
        this.hit = hit;
        this.position = position;
        this.surfaceNormal = surfaceNormal;
    }
}
