/*
 * Holds one explosion's damage; hidden in the Inspector because BlackKnight sets it at spawn.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [HideInInspector]
    public float damage = 100f;
}
