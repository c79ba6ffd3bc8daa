/*
 * Flipped-perspective melee body. It chases a point half a unit along world forward from the
 * player and starts facing a random heading about Y. While it can attack it faces its velocity;
 * while an attack is under way it turns to the player.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyMeleeFlipped : EnemyBase
{
    protected override void Start()
    {
        base.Start();
        LookRandom();
    }

    protected override void Look()
    {
        if (canAttack)
        {
            LookAtVelocity();
        }
        else
            LookAtPlayer();
    }

    protected override void AgentUpdates()
    {
        agent.updatePosition = true;
        // Position follows the agent, but rotation and the up axis are set by hand, with world
        // forward as the up direction.
        agent.updateRotation = false;
        agent.updateUpAxis = false;
    }

    protected override void Move()
    {
        if (NavMesh.SamplePosition(player.position + 0.5f * Vector3.forward, out var hit, 500f, NavMesh.AllAreas))
            agent.SetDestination(hit.position);
    }

    private void LookAtVelocity()
    {
        // With no X movement the last facing is kept. Zeroing y keeps the facing in the XZ plane.
        if (agent.velocity.x == 0)
            return;

        Vector3 targetDirection = agent.velocity;
        targetDirection.y = 0;
        Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.forward);
        // Slerp with t = 1 returns the target, so the turn is instant.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 1);
    }

    private void LookAtPlayer()
    {
        Vector3 targetDirection = Utils.Direction(transform.position, player.position);
        targetDirection.y = 0;
        Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 1);
    }

    private void LookRandom()
    {
        // Turns world right by a random heading about Y.
        Vector3 direction = Utils.RandomRotation(0, 360, Axis.Y) * Vector3.right;
        transform.rotation = Quaternion.LookRotation(direction, Vector3.forward);
    }
}
