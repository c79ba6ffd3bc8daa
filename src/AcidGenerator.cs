/*
 * Spawns acid drops on an endless timer whose rate is picked once per generator between
 * minFireRate and maxFireRate. On each tick it either releases a drop at the spawner with no push,
 * when flipped, or launches one at dropSpeed in a random direction, when normal.
 */
using System.Collections;
using UnityEngine;

public class AcidGenerator : MonoBehaviour
{
    [SerializeField]
    private float dropSpeed = 10;
    [SerializeField]
    private float minFireRate = 0.4f;
    [SerializeField]
    private float maxFireRate = 1f;
    [SerializeField]
    private Transform acidSpawner;
    [SerializeField]
    private GameObject acidDrop;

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
            // The wait is the reciprocal of the rate, e.g. rate 0.5 gives one drop every 2
            // seconds.
            yield return new WaitForSeconds(1 / fireRate);
            if (FlipManager.flipped)
                Drop();
            else
                Shoot();
        }
    }

    private void Shoot()
    {
        Vector3 dropDirection = Vector3.forward;
        // Tilts forward by a random angle between -70 and -85 about X, then turns it by a random
        // heading about Y.
        dropDirection = Utils.RandomRotation(-70, -85, Axis.X) * dropDirection;
        dropDirection = Utils.RandomRotation(0, 360, Axis.Y) * dropDirection;

        GameObject cannonBall = Instantiate(acidDrop, acidSpawner);
        Rigidbody rb = cannonBall.GetComponent<Rigidbody>();
        // The prefab is created under the spawner, then moved onto it. VelocityChange adds the
        // speed regardless of mass.
        rb.position = acidSpawner.position;
        rb.AddForce(dropSpeed * dropDirection, ForceMode.VelocityChange);
    }

    private void Drop()
    {
        Instantiate(acidDrop, acidSpawner.position, Quaternion.identity, acidSpawner);
    }
}
