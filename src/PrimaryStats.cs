/*
 * Serializable weapon stat block; RandomVar returns a copy in which damage, fire rate and
 * projectile speed are each independently kept or scaled.
 */
using UnityEngine;

[System.Serializable]
public class PrimaryStats
{
    public string itemName = "placeholder";
    public float damage = 100f;
    public float fireRate = 2f;
    public float projectileSpeed = 100f;

    // Constructor
    public PrimaryStats(string itemName, float damage, float fireRate, float projectileSpeed)
    {
        this.itemName = itemName;
        this.damage = damage;
        this.fireRate = fireRate;
        this.projectileSpeed = projectileSpeed;
    }

    public PrimaryStats RandomVar(float multiplier)
    {
        // Per stat, a RandomInt(0, 2) roll of 0 applies the multiplier capped at 2, otherwise 1.
        // Example: multiplier 3 turns damage 100 into 200, while multiplier 0.5 halves it.
        float d = damage * System.Math.Min(Utils.RandomInt(0, 2) == 0 ? multiplier : 1f, 2);
        float fr = fireRate * System.Math.Min(Utils.RandomInt(0, 2) == 0 ? multiplier : 1f, 2);
        float ps = projectileSpeed * System.Math.Min(Utils.RandomInt(0, 2) == 0 ? multiplier : 1f, 2);

        return new PrimaryStats(itemName, d, fr, ps);
    }
}
