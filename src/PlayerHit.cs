/*
 * Tracks player health and turns contact with tagged hazards into damage. The amount comes from
 * the hazard's own component or from a DamageList. Every hit goes through GetHit, which scales the
 * damage, subtracts it, broadcasts the new health through the static OnPlayerHit event that HPFill
 * listens to, and opens the game-over menu at zero or below.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHit : MonoBehaviour
{
    public static Action<float> OnPlayerHit;
    public float health;
    public bool getDamage = true;

    [SerializeField] private DamageList damageList;

    [SerializeField] private GameObject gameOverMenu;

    private void Start()
    {
        health = DataManager.Instance.PlayerData.health;
        // Broadcasting the starting value fills listeners such as the health bar before any hit.
        OnPlayerHit?.Invoke(health);
    }

    private void GetHit(float damage, string source)
    {
        float dealing = damage;
        // Example: base 10 on hard at multiplier 1.5 with the doubling roll gives 10 × 2 × 1.5 × 2
        // = 60; on easy without it, 10 × 1.5 × 0.5 = 7.5.
        if (Utils.RandomInt(0, 10) == 0) dealing *= 2;
        Difficulty difficulty = DataManager.Instance.PlayerOptions.difficulty;
        dealing *= LevelManager.Multiplier;
        if (difficulty == Difficulty.hard) dealing *= 2;
        else if (difficulty == Difficulty.easy) dealing *= 0.5f;
        // With getDamage false or on peaceful, nothing is subtracted, but the log still reports
        // the computed amount.
        health -= getDamage && difficulty != Difficulty.peaceful ? dealing : 0;
        Debug.Log("Player hit by " + source + " for " + dealing + " damage.");
        if (health <= 0) GameOver();
        // Broadcast after GameOver, so the bar also shows the final value.
        OnPlayerHit?.Invoke(health);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("EnemyWeapon"))
        {
            // Turning off the hitting collider stops the same weapon from registering a second hit
            // through this trigger.
            other.enabled = false;
            float damage = other.GetComponent<EnemyWeapon>().enemyBase.attackDamage;
            GetHit(damage, "Enemy");
        }
        else if (other.CompareTag("BossWeapon"))
        {
            other.enabled = false;
            float damage = other.GetComponent<KnightWeapon>().blackKnight.attack1.attackDamage;
            GetHit(damage, "Boss (melee attack)");
        }
        else if (other.CompareTag("BossBody"))
        {
            other.enabled = false;
            float damage = other.GetComponent<KnightBody>().blackKnight.attack3.attackDamage;
            GetHit(damage, "Boss (range attack)");
        }
        else if (other.CompareTag("Explosion"))
        {
            // Explosion damage lives on the parent object; the trigger child is destroyed, so one
            // explosion hits once.
            float damage = other.transform.parent.GetComponent<Explosion>().damage;
            GetHit(damage, "Boss (AOE attack)");
            Destroy(other.gameObject);
        }
        else if (other.CompareTag("DragonBall"))
        {
            float damage = other.GetComponent<DragonBall>().damage;
            GetHit(damage, "EnemyProjectile");
            Destroy(other.gameObject);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.collider.CompareTag("CannonProjectile"))
        {
            var rb = other.gameObject.GetComponent<Rigidbody>();
            // A slow cannon ball, at speed 2 or less, does no damage but is still removed.
            if (rb.velocity.magnitude > 2) GetHit(damageList.cannonDamage, "Cannon projectile");
            Destroy(other.gameObject);
        }
        else if (other.collider.CompareTag("AcidDrop"))
        {
            GetHit(damageList.acidDropDamage, "Acid drop");
            Destroy(other.gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("AcidPool"))
        {
            // Runs every physics step while overlapping, so damage grows with the time spent in
            // the pool.
            GetHit(damageList.acidPoolDamage, "Acid pool");
        }
    }

    private void GameOver()
    {
        Debug.Log("Game over.");
        // Freezes time and switches PauseManager off, so the pause toggle cannot unfreeze the game
        // behind the menu.
        Time.timeScale = 0.0f;
        FlipManager.Flip(Perspective.Normal);
        gameOverMenu.SetActive(true);
        PauseManager.active = false;
    }
}
