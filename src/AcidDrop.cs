/*
 * Acid drop that destroys itself when it hits an object tagged MeshDisplay, after five seconds, or
 * on any perspective change. In the normal perspective it falls under gravity, and on that hit it
 * leaves a randomly chosen decal from acidDecals at the contact point, spun randomly about Y. In
 * the flipped perspective it has no gravity and leaves no decal.
 */
using System.Collections;
using UnityEngine;

public class AcidDrop : MonoBehaviour
{
    [SerializeField]
    private GameObject[] acidDecals;

    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += Delete;
    }
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= Delete;
    }
    void Start()
    {
        GetComponent<Rigidbody>().useGravity = !FlipManager.flipped;
        StartCoroutine(Despawn());
    }

    IEnumerator Despawn()
    {
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }

    private void Delete()
    {
        Destroy(gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("MeshDisplay"))
        {
            if (!FlipManager.flipped)
            {
                Vector3 contactPoint = collision.GetContact(0).point;
                Vector3 dropPosition = new(contactPoint.x, 0.001f, contactPoint.z);
                int rndIndex = Utils.RandomInt(0, acidDecals.Length);
                // The decal is parented to the drop's parent, not the drop, so it stays after the
                // drop is destroyed.
                Instantiate(acidDecals[rndIndex], dropPosition, Quaternion.Euler(new(90, Utils.RandomFloat(0, 360), 0)), transform.parent);
            }

            Destroy(gameObject);
        }
    }
}
