/*
 * Base for enemy bodies that share health, activity and death flags with the EnemyParent on the
 * parent object. Each physics step it wakes the parent once the player is within aggroRadius and
 * Utils.CheckForCollision on the Wall mask returns false. When the player is within attackRange it
 * disables the agent and plays Attack. DoAttack and EnableAttack, reached through SendEvent, then
 * arm the weapon collider, and later disarm it and resume the chase. Projectile hits lower the
 * parent's health; at zero the body dies and is destroyed 20 seconds later. Subclasses supply
 * agent setup, facing and movement.
 */
using UnityEngine;
using UnityEngine.AI;

public abstract class EnemyBase : MonoBehaviour
{
    [SerializeField]
    private float attackRange = 5;
    [SerializeField]
    private float aggroRadius = 20;
    [SerializeField]
    protected NavMeshAgent agent;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject parent;
    [SerializeField]
    private Collider attackCollider;

    public float attackDamage = 100;
    protected Transform player;
    protected Vector3 target;
    /// <summary>
    /// Blocks new attacks until EnableAttack.
    /// </summary>
    protected bool canAttack = true;


    protected abstract void AgentUpdates();
    protected abstract void Look();
    protected abstract void Move();

    /// <summary>
    /// Re-enabling, as happens on a flip between children, resets the attack lockout and restarts
    /// the agent that an attack cut short by the flip left stopped.
    /// </summary>
    private void OnEnable()
    {
        canAttack = true;
        agent.enabled = true;
    }
    protected virtual void Start()
    {
        player = FindAnyObjectByType<PlayerController>().transform;
        AgentUpdates();
    }

    private void Update()
    {
        EnemyParent parentScript = parent.GetComponent<EnemyParent>();
        // Does nothing until the parent is woken, and nothing after death.
        if (!parentScript.active || parentScript.dead) return;

        Look();

        // Repaths only when the current destination is more than half the attack range from the
        // player, e.g. range 5 repaths beyond 2.5 units.
        if (Vector3.Distance(agent.destination, player.position) > attackRange / 2 && agent.enabled)
            Move();
    }

    protected void FixedUpdate()
    {
        EnemyParent parentScript = parent.GetComponent<EnemyParent>();
        float distanceToPlayer = Vector3.Distance(transform.position, player.position);
        // Once set, active stays on; nothing here clears it.
        if (!parentScript.active && distanceToPlayer < aggroRadius && !Utils.CheckForCollision(transform.position, player.position, LayerMask.GetMask("Wall"), false))
            parentScript.active = true;

        if (!parentScript.active || parentScript.dead) return;

        // The agent is turned off so the body holds still while the attack plays.
        if (distanceToPlayer < attackRange && canAttack)
        {
            agent.enabled = false;
            canAttack = false;
            animator.SetTrigger("Attack");
        }

        animator.SetFloat("Speed", agent.velocity.magnitude / agent.speed);
    }

    /// <summary>
    /// Virtual so subclasses can change how the weapon is armed.
    /// </summary>
    public virtual void DoAttack()
    {
        attackCollider.enabled = true;
    }

    /// <summary>
    /// Ends an attack: disarms, re-enables the agent, unlocks attacking and repaths at once.
    /// </summary>
    public void EnableAttack()
    {
        attackCollider.enabled = false;
        agent.enabled = true;
        canAttack = true;
        Move();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Projectile"))
        {
            EnemyParent parentScript = parent.GetComponent<EnemyParent>();
            // Damage goes to the parent, so the normal and flipped bodies share one health pool.
            parentScript.health -= other.GetComponent<Projectile>().damage;

            animator.SetTrigger("Hit");

            if (parentScript.health <= 0)
                Die();
        }
    }

    /// <summary>
    /// Disables this body's collider and freezes its agent. Marking the parent dead stops Update
    /// and FixedUpdate here and makes the parent destroy itself at the next flip.
    /// </summary>
    protected void Die()
    {
        GetComponent<Collider>().enabled = false;
        animator.SetTrigger("Die");
        agent.updatePosition = false;
        agent.updateRotation = false;
        agent.updateUpAxis = false;
        agent.enabled = false;
        parent.GetComponent<EnemyParent>().dead = true;
        Invoke("DestroyWrapper", 20f);
    }

    private void DestroyWrapper()
    {
        Destroy(gameObject);
    }
}
