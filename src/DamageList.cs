/*
 * Asset, created from the Custom menu, holding three damage values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DamageList", menuName = "Custom/DamageList")]
public class DamageList : ScriptableObject
{
    public float cannonDamage = 20;
    public float acidDropDamage = 10;
    public float acidPoolDamage = 0.5f;
}
