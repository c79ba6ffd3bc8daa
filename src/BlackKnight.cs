/*
 * Boss that chases the player on the NavMesh and, starting one second after Start, picks at random
 * among its attacks whose distance range holds the current distance and that are off cooldown.
 * During an attack the agent is stopped until animation layer 1 is back in Default; half a second
 * later the attack colliders turn off and movement resumes. Health scales with
 * LevelManager.Multiplier. The first drop below half hides the knight, spawns dragons and flips
 * the perspective. Reaching zero raises OnDeath and removes the body after 20 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AI;

public class BlackKnight : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners need no reference to a knight. It is raised when a hit brings health to
    /// zero.
    /// </summary>
    public static Action OnDeath;

    [SerializeField]
    private NavMeshAgent agent;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private float maxHealth = 1000;
    AttacksContainer attacksContainer = new();
    /// <summary>
    /// Serializable, so each attack's collider, damage, range and cooldown are set in the Inspector
    /// on attack1 to attack3.
    /// </summary>
    [Serializable]
    public class Attack
    {
        public int index;
        public Collider attackCollider;
        public float attackDamage = 100;
        public Interval<float> attackRange = new(0, 10);
        public float cooldown = 10;
        /// <summary>
        /// False while the cooldown runs. GetPossible skips inactive attacks.
        /// </summary>
        public bool active = true;
        /// <summary>
        /// Starts the cooldown without awaiting it and fires the trigger "Attack" plus index, e.g.
        /// "Attack2". Index 2 runs the timed explosion line; any other index arms its collider,
        /// which EnableAgent later disarms.
        /// </summary>
        public void StartAttack(BlackKnight knight)
        {
            _ = Cooldown();

            knight.animator.SetTrigger("Attack" + index);
            if (index == 2)
                Attack2(knight);
            else
                attackCollider.enabled = true;
        }

        /// <summary>
        /// After 750 ms, lays a random count between 60 and 120 explosions. The line starts 20
        /// units ahead and steps 0.5 units forward each time, with up to 5 units of sideways jitter
        /// and 5 to 20 ms between explosions. For example, 100 explosions span 20 to 69.5 units
        /// ahead.
        /// </summary>
        private async void Attack2(BlackKnight knight)
        {
            await Task.Delay(750);

            // Unity's overloaded equality makes a destroyed knight compare equal to null, so the
            // line stops if the knight is gone between delays.
            if (knight == null)
                return;

            // Directions are captured once, so the line stays straight even if the knight turns.
            Vector3 forward = knight.transform.forward;
            Vector3 right = knight.transform.right;
            Vector3 basePosition = knight.transform.position + 20 * forward;

            int numberOfExplosions = Utils.RandomInt(60, 120);
            for (int i = 0; i < numberOfExplosions; i++)
            {
                await Task.Delay(Utils.RandomInt(5, 20));

                if (knight == null)
                    return;

                Vector3 explosionPosition = basePosition + Utils.RandomFloat(-5f, 5f) * right;
                GameObject explosion = Instantiate(knight.explosionPrefab, explosionPosition, Quaternion.identity);
                explosion.GetComponent<Explosion>().damage = attackDamage;

                basePosition += 0.5f * forward;
            }
        }

        private async Task Cooldown()
        {
            active = false;
            // Task.Delay counts real milliseconds regardless of Time.timeScale, e.g. a cooldown of
            // 10 waits 10000 ms.
            await Task.Delay((int)(cooldown * 1000));
            active = true;
        }
    }

    /// <summary>
    /// Keeps the knight's attacks and the lowest and highest attack damage added so far.
    /// </summary>
    class AttacksContainer
    {
        public List<Attack> attacks = new();
        /// <summary>
        /// Starts inverted, so the first AddAttack sets both ends to that attack's damage, e.g.
        /// damages 100, 50 and 200 give 50 to 200.
        /// </summary>
        public Interval<float> extremesRange = new(
                float.MaxValue,
                float.MinValue);

        public void AddAttack(Attack attack)
        {
            attacks.Add(attack);
            extremesRange.min = Mathf.Min(extremesRange.min, attack.attackDamage);
            extremesRange.max = Mathf.Max(extremesRange.max, attack.attackDamage);
        }

        /// <summary>
        /// Builds a new list of attacks that are in range and off cooldown. An empty list means
        /// FixedUpdate starts no attack.
        /// </summary>
        public List<Attack> GetPossible(float distance)
        {
            List<Attack> possible = new List<Attack>();
            foreach (Attack attack in attacks)
            {
                if (attack.attackRange.Contains(distance) && attack.active)
                    possible.Add(attack);
            }
            return possible;
        }
    }


    /// <summary>
    /// Start adds these three to the container in this order.
    /// </summary>
    public Attack attack1;
    public Attack attack2;
    public Attack attack3;

    [SerializeField]
    private GameObject explosionPrefab;
    [SerializeField]
    private GameObject dragonPrefab;
    [SerializeField]
    private int dragonCount = 10;
    /// <summary>
    /// Lets the dragon phase happen at most once per knight.
    /// </summary>
    private bool spawnDragons = true;

    private float health;

    private Transform player;
    /// <summary>
    /// Stays false until EnableAttack sets it, one second after Start.
    /// </summary>
    private bool canAttack;

    enum State
    {
        Roaming,
        Attacking,
        Dead,
    };
    private State state;

    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += Delete;
    }
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= Delete;
    }
    private void Start()
    {
        player = FindAnyObjectByType<PlayerController>().transform;
        state = State.Roaming;

        attacksContainer.AddAttack(attack1);
        attacksContainer.AddAttack(attack2);
        attacksContainer.AddAttack(attack3);

        StartCoroutine(EnableAttack());

        health = maxHealth * LevelManager.Multiplier;
    }

    private void Update()
    {
        if (state == State.Attacking)
        {
            // Roaming is set at once, but the agent restarts and colliders turn off only after
            // EnableAgent's 0.5 s wait.
            if (animator.GetCurrentAnimatorStateInfo(1).IsName("Default"))
            {
                StartCoroutine(EnableAgent(0.5f));
                state = State.Roaming;
            }
        }
    }

    private void FixedUpdate()
    {
        if (state == State.Dead)
            return;

        // Each physics step the agent targets the NavMesh point nearest the player within 500
        // units.
        if (agent.enabled && NavMesh.SamplePosition(player.position, out var hit, 500f, NavMesh.AllAreas))
            agent.SetDestination(hit.position);

        // Normalised to the agent's top speed, e.g. 3 of 6 gives 0.5.
        animator.SetFloat("Speed", agent.velocity.magnitude / agent.speed);

        if (state == State.Roaming && canAttack)
        {
            Vector3 toPlayerVector = player.position - transform.position;
            float distanceToPlayer = toPlayerVector.magnitude;

            List<Attack> selectedAttacks = attacksContainer.GetPossible(distanceToPlayer);

            if (selectedAttacks.Count > 0)
            {
                state = State.Attacking;
                // Stopped for the attack; EnableAgent resumes it.
                agent.isStopped = true;
                int index = Utils.RandomInt(0, selectedAttacks.Count);
                selectedAttacks[index].StartAttack(this);
            }
        }
    }

    IEnumerator EnableAgent(float delay)
    {
        yield return new WaitForSeconds(delay);
        agent.isStopped = false;
        foreach (var attack in attacksContainer.attacks)
        {
            Collider c = attack.attackCollider;
            if (c != null)
                c.enabled = false;
        }
    }

    IEnumerator EnableAttack()
    {
        yield return new WaitForSeconds(1);
        canAttack = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Each projectile plays Hit and subtracts its own damage. Hits after death are ignored.
        if (other.CompareTag("Projectile") && state != State.Dead)
        {
            animator.SetTrigger("Hit");
            float damage = other.GetComponent<Projectile>().damage;
            health -= damage;
            if (health <= 0)
            {
                agent.enabled = false;
                state = State.Dead;
                animator.SetTrigger("Die");
                OnDeath?.Invoke();
                StartCoroutine(Delete(20));
            }
            else if (health < maxHealth * LevelManager.Multiplier / 2 && spawnDragons)
            {
                // Uses the same scaled maximum as Start, e.g. 1000 times 1.5 is 1500, so this runs
                // once health falls below 750.
                spawnDragons = false;
                SpawnDragons();
            }
        }
    }

    /// <summary>
    /// Stores the knight for Dragon so the last dragon killed can reactivate it. Then it spawns
    /// dragonCount dragons at random grid positions and flips to the flipped view. The flip comes
    /// before deactivation, and the knight is not Dead, so its own Delete handler keeps it.
    /// </summary>
    private void SpawnDragons()
    {
        Dragon.knight = gameObject;
        var grid = ObjectSpawner.grid;
        for (int i = 0; i < dragonCount; i++)
        {
            Vector3 position = grid.GetRandomPosition(2, true);
            Quaternion rotation = Quaternion.Euler(0, Utils.RandomInt(0, 360), 0);
            Instantiate(dragonPrefab, position, rotation);
        }
        FlipManager.Flip(Perspective.Flipped);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Perspective-change handler that removes only a dead knight, so a body lying on the floor
    /// disappears at the next flip rather than after the 20 s timer.
    /// </summary>
    private void Delete()
    {
        if (gameObject != null && state == State.Dead)
            Destroy(gameObject);
    }

    IEnumerator Delete(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
