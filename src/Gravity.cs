/*
 * While FlipManager.flipped and applyGravity are both true, pushes the Rigidbody each physics step
 * toward world back with force 190 times forceMultiplier.
 */
using UnityEngine;

public class Gravity : MonoBehaviour
{
    private Rigidbody rb;

    public bool applyGravity = true;
    [SerializeField] private float forceMultiplier = 1;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (!FlipManager.flipped) { return; }
        if (!applyGravity) { return;  }

        rb.AddForce(190 * forceMultiplier * Vector3.back);
    }
}
