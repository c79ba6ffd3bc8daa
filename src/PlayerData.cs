/*
 * Serializable containers that DataManager reads and writes as JSON through JsonUtility: points
 * with upgradable stats, and the volume and difficulty options.
 */
using System;

[Serializable]
public class PlayerData
{
    public int points;
    public float damage;
    public float attack;
    public float movement;
    public float jump;
    public float levitation;
    public float health;
    public float mana;
    /// <summary>
    /// Not a constructor parameter: starts at 1 and grows by 0.1 with each purchase in
    /// DataManager.AddStat.
    /// </summary>
    public float priceMultiplier;

    public PlayerData(int points, float damage, float attack, float movement, float jump, float levitation, float health, float mana)
    {
        this.points = points;
        this.damage = damage;
        this.attack = attack;
        this.movement = movement;
        this.jump = jump;
        this.levitation = levitation;
        this.health = health;
        this.mana = mana;
        priceMultiplier = 1;
    }
}

[Serializable]
public class PlayerOptions
{
    /// <summary>
    /// Kept between 0 and 10 only by DataManager.SetVolume; the constructor accepts any value.
    /// </summary>
    public float volume;
    public Difficulty difficulty;

    public PlayerOptions(float volume, Difficulty difficulty)
    {
        this.volume = volume;
        this.difficulty = difficulty;
    }
}
