/*
 * Moves toward the player's position snapped onto the NavMesh. While it cannot attack, it turns to
 * face the player on the horizontal plane only.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyMeleeNormal : EnemyBase
{
    protected override void Look()
    {
        if (canAttack) return;

        Vector3 direction = Utils.Direction(transform.position, player.position);
        // Dropping the vertical part keeps the rotation to yaw, so the enemy does not tilt when
        // the player stands higher or lower.
        direction.y = 0;
        
        transform.rotation = Quaternion.LookRotation(direction);
    }

    protected override void AgentUpdates()
    {
        agent.updatePosition = true;
        agent.updateRotation = true;
        agent.updateUpAxis = true;
    }
    
    protected override void Move()
    {
        // The destination only changes when a NavMesh point lies within 500 units of the player.
        if (NavMesh.SamplePosition(player.position, out var hit, 500, NavMesh.AllAreas))
        {
            agent.SetDestination(hit.position);
        }
    }
}
