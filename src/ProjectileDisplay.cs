/*
 * Moves up to 0.7 units toward its target each physics step and destroys itself once the target is
 * gone.
 */
using UnityEngine;

public class ProjectileDisplay : MonoBehaviour
{
    [HideInInspector] public GameObject target;

    private void FixedUpdate()
    {
        if (target != null)
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 0.7f);
        else
            Destroy(gameObject);
    }
}
