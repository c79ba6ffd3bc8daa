/*
 * A normal melee enemy whose attack launches one projectile from the spawner toward the player
 * with an impulse of 25. After attackCooldown seconds it enables the agent, sets canAttack and
 * resumes moving.
 */
using System.Collections;
using UnityEngine;

public class EnemyRangedNormal : EnemyMeleeNormal
{
    [SerializeField] private GameObject projectile;
    [SerializeField] private Transform projectileSpawner;
    [SerializeField] private float attackCooldown = 1;

    public override void DoAttack()
    {
        // The cooldown starts before the shot is spawned, so the delay counts from the attack
        // itself.
        StartCoroutine(EnableAttack());
        Vector3 direction = Utils.Direction2D(projectileSpawner.position, player.position);
        GameObject proj = Instantiate(projectile, projectileSpawner.position, Quaternion.identity);
        proj.GetComponent<Rigidbody>().AddForce(direction * 25, ForceMode.Impulse);
    }
    
    private IEnumerator EnableAttack()
    {
        yield return new WaitForSeconds(attackCooldown);
        agent.enabled = true;
        canAttack = true;
        Move();
    }
}
