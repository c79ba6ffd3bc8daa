/*
 * A flipped melee enemy whose attack fires a burst of three projectiles, 0.2 seconds apart, at the
 * player. In parallel, a cooldown coroutine enables the agent, sets canAttack and calls Move.
 */
using System.Collections;
using UnityEngine;

public class EnemyRangedFlipped : EnemyMeleeFlipped
{
    [SerializeField] private GameObject projectile;
    [SerializeField] private Transform projectileSpawner;
    [SerializeField] private float attackCooldown = 1;

    public override void DoAttack()
    {
        // The two coroutines run side by side, so the cooldown counts from the start of the burst,
        // not from its last shot.
        StartCoroutine(EnableAttack());
        StartCoroutine(SpawnProjectiles());
        
    }
    
    
    private IEnumerator EnableAttack()
    {
        yield return new WaitForSeconds(attackCooldown);
        agent.enabled = true;
        canAttack = true;
        Move();
    }

    private IEnumerator SpawnProjectiles()
    {
        for (int i = 0; i < 3; i++)
        {
            // The direction is worked out again for each shot, so later projectiles aim at where
            // the player is then.
            Vector3 direction = Utils.Direction2D(projectileSpawner.position, player.position);
            GameObject proj = Instantiate(projectile, projectileSpawner.position, Quaternion.identity);
            proj.GetComponent<Rigidbody>().AddForce(direction * 15, ForceMode.Impulse);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
