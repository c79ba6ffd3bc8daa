/*
 * Wreck that gives points when the player touches it and deletes itself at the next perspective
 * change.
 */
using UnityEngine;

public class DestroyedBarrel : MonoBehaviour
{
    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += Delete;
    }

    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= Delete;
    }

    private void Delete()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Points grow with the square of the multiplier: at 1.5, 10 × 2.25 = 22.5, cast down
            // to 22.
            DataManager.AddPoints((int)(10 * LevelManager.Multiplier * LevelManager.Multiplier));
            Destroy(gameObject);
        }
    }
}
