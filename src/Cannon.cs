/*
 * Fires projectile prefabs forever at a rate picked once per cannon between minFireRate and
 * maxFireRate, e.g. 0.5 gives one shot every 2 seconds.
 */
using System.Collections;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    [SerializeField]
    private float projectileSpeed = 10;
    [SerializeField]
    private float minFireRate = 0.4f;
    [SerializeField]
    private float maxFireRate = 1f;
    [SerializeField]
    private Transform projectileSpawner;
    [SerializeField]
    private GameObject projectile;

    float fireRate;
    void Start()
    {
        fireRate = Utils.RandomFloat(minFireRate, maxFireRate);
        StartCoroutine(Fire());
    }

    IEnumerator Fire()
    {
        while (true)
        {
            yield return new WaitForSeconds(1 / fireRate);
            Shoot();
        }
    }

    private void Shoot()
    {
        // Created under the spawner and moved onto it. It is pushed along the cannon's own
        // forward, not the spawner's, at projectileSpeed regardless of mass.
        GameObject cannonBall = Instantiate(projectile, projectileSpawner);
        Rigidbody rb = cannonBall.GetComponent<Rigidbody>();
        rb.position = projectileSpawner.position;
        rb.AddForce(projectileSpeed * transform.forward, ForceMode.VelocityChange);
    }
}
