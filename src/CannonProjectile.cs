/*
 * Cannon ball that flies without gravity for its first second, then falls only while the
 * perspective is normal, rechecking on each perspective change. It destroys itself after five
 * seconds or on hitting an object tagged MeshDisplay.
 */
using System.Collections;
using UnityEngine;

public class CannonProjectile : MonoBehaviour
{
    private bool applyGravity = false;
    private Rigidbody rb;
    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += ChangeGravity;
    }
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= ChangeGravity;
    }

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        StartCoroutine(ApplyGravity());
        StartCoroutine(Despawn());
    }

    IEnumerator ApplyGravity()
    {
        yield return new WaitForSeconds(1);
        applyGravity = true;
        ChangeGravity();
    }

    void ChangeGravity()
    {
        // Flips during the first second change nothing; ApplyGravity then applies whatever
        // perspective is current.
        if (!applyGravity)
            return;

        rb.useGravity = !FlipManager.flipped;
    }
    IEnumerator Despawn()
    {
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("MeshDisplay"))
            Destroy(gameObject);
    }
}
