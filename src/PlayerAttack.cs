/*
 * Fires the held primary's projectile whenever the Attack action is performed, if no cooldown is
 * running. The cooldown depends on fire rate and the player's attack stat. Each shot is queued so
 * that Show can spawn a display object chasing the oldest unshown projectile. Picking up or
 * dropping a primary raises OnPrimaryChanged, with null on drop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerAttack : MonoBehaviour
{
    public static Action<PrimaryStats> OnPrimaryChanged;

    PlayerInput playerInput;
    InputAction attack;

    /// <summary>
    /// Cleared for the length of each cooldown, so input during it is ignored.
    /// </summary>
    bool canAttack = true;
    [HideInInspector] public bool hasPrimary = false;
    PrimaryStats primary;

    [SerializeField] GameObject projectile;
    [SerializeField] GameObject projectileDisplay;
    [SerializeField] Transform projectileSpawner;

    Queue<GameObject> projectileQueue = new();
    Action<InputAction.CallbackContext> onAttack;

    private void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        attack = playerInput.actions["Attack"];
    }

    private void OnEnable()
    {
        attack.Enable();
    }

    private void OnDisable()
    {
        attack.Disable();
    }

    void Start()
    {
        // Subscribed in Start, after Awake has fetched the action. The lambda is kept in onAttack
        // so OnDestroy removes the same delegate.
        attack.performed += onAttack = _ =>
        {
            if (canAttack && hasPrimary)
            {
                Attack();
                StartCoroutine(AttackCooldown());
            }
        };
    }

    /// <summary>
    /// The actions asset outlives the scene, so the handler goes with this object.
    /// </summary>
    private void OnDestroy()
    {
        attack.performed -= onAttack;
    }

    IEnumerator AttackCooldown()
    {
        canAttack = false;
        // The delay is 1 / (fireRate × attack): fire rate 2 with attack 1.5 gives 1/3 second.
        yield return new WaitForSeconds(1.0f / (primary.fireRate * DataManager.Instance.PlayerData.attack));
        canAttack = true;
    }

    void Attack()
    {
        Vector3 position = projectileSpawner.position;
        // While flipped, shots spawn at height 1 regardless of the spawner's y.
        if (FlipManager.flipped) position.y = 1;
        PlayerController playerController = GetComponent<PlayerController>();
        GameObject proj = Instantiate(projectile, position, Quaternion.identity);

        Vector3 dir = Utils.To2D(playerController.GetLookDirection(proj.transform.position));

        // Speed is scaled by 0.2: a projectileSpeed of 50 gives 10 units per second along dir.
        proj.GetComponent<Rigidbody>().velocity = 0.2f * primary.projectileSpeed * dir;
        proj.GetComponent<Projectile>().damage = primary.damage * DataManager.Instance.PlayerData.damage;

        playerController.animator.SetTrigger("Attack");

        // Projectiles wait in firing order for Show; one destroyed before then leaves its display
        // without a target, and the display destroys itself.
        projectileQueue.Enqueue(proj);
    }

    public void Show()
    {
        // Does nothing when every fired projectile has already been shown.
        if (projectileQueue.Count > 0)
        {
            Vector3 position = projectileSpawner.position;
            if (FlipManager.flipped) position.y = 1;

            GameObject proj = Instantiate(projectileDisplay, position, Quaternion.identity);
            ProjectileDisplay pd = proj.GetComponent<ProjectileDisplay>();
            pd.target = projectileQueue.Dequeue();
        }
    }

    public void GetPrimary(PrimaryStats stats)
    {
        hasPrimary = true;
        // The stored stats are a variant rolled with the level multiplier, and all later shots and
        // cooldowns use that copy.
        primary = stats.RandomVar(LevelManager.Multiplier);
        OnPrimaryChanged?.Invoke(primary);
    }

    public void DropPrimary()
    {
        hasPrimary = false;
        primary = null;
        OnPrimaryChanged?.Invoke(primary);
    }
}
