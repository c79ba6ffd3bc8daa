/*
 * Links a weapon object back to the EnemyBase it belongs to.
 */
using UnityEngine;

public class EnemyWeapon : MonoBehaviour
{
    public EnemyBase enemyBase;
}
