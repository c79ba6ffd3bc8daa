/*
 * Acid pool that destroys itself after 20 seconds or at the first perspective change, whichever
 * comes first.
 */
using System.Collections;
using UnityEngine;

public class AcidPool : MonoBehaviour
{
    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += Delete;
    }

    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= Delete;
    }

    private void Start()
    {
        StartCoroutine(Despawn());
    }

    IEnumerator Despawn()
    {
        yield return new WaitForSeconds(20f);
        Destroy(gameObject);
    }

    private void Delete()
    {
        Destroy(gameObject);
    }
}
