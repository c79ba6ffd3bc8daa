/// <summary>
/// Declares enumerations for difficulty, mode, axis, perspective and player stats.
/// </summary>
public enum Difficulty { peaceful, easy, normal, hard };
public enum Mode { Texture, Mesh };
public enum Axis { X, Y, Z };
/// <summary>
/// Toggle is -1, so Normal takes 0 and Flipped takes 1.
/// </summary>
public enum Perspective { Toggle = -1, Normal, Flipped };
public enum PlayerStat { damage, attackSpeed, movement, jump, levitation, health, mana };
