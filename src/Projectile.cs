/*
 * Carries the damage set by its shooter and removes itself after 5 seconds or on entering a
 * MeshDisplay-tagged collider.
 */
using System.Collections;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float damage;

    void Start()
    {
        StartCoroutine(DestroyAfterTime());
    }

    IEnumerator DestroyAfterTime()
    {
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MeshDisplay"))
        {
            Destroy(gameObject);
        }
    }
}
