/*
 * A barrel that, once armed, breaks into its destroyed prefab when it hits a MeshDisplay-tagged
 * collider. Interact instead spawns one random item from its list and removes the barrel.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
    [SerializeField] GameObject destroyedBarrel;
    [SerializeField] GameObject[] items;
    bool canDestroy = false;

    private void FixedUpdate()
    {
        // The barrel arms only while flipped and moving along z faster than 0.1, and it stays
        // armed. A barrel that has not yet moved while flipped never breaks on contact.
        if (!canDestroy && Mathf.Abs(GetComponent<Rigidbody>().velocity.z) > 0.1f && FlipManager.flipped)
            canDestroy = true;
    }

    private void DestroyBarrel()
    {
        Instantiate(destroyedBarrel, transform.position, Quaternion.LookRotation(Vector3.up, Vector3.forward), transform.parent);
        Destroy(gameObject);
    }

    public void Interact()
    {
        int r = Random.Range(0, items.Length);
        Instantiate(items[r], transform.position, Quaternion.identity).GetComponent<PrimaryItem>().Setup();
        Destroy(gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("MeshDisplay") && canDestroy)
        {
            DestroyBarrel();
        }
    }
}
