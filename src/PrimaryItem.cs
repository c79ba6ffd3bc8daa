/*
 * Holds a pickup's weapon stats and, on Setup, applies the serialized rotation and a uniform scale
 * to the item.
 */
using UnityEngine;

public class PrimaryItem : MonoBehaviour
{
    [SerializeField] private Vector3 initRotation;
    [SerializeField] private float initScale;
    public PrimaryStats stats;

    public void Setup()
    {
        transform.rotation = Quaternion.Euler(initRotation);
        transform.localScale = initScale * Vector3.one;
    }
}
