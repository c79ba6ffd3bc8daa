/*
 * Gives the player 10 times LevelManager.Multiplier points, truncated to an int (e.g. 1.5 gives
 * 15), and then disappears, but only after Activate.
 */
using UnityEngine;

public class CoinPile : MonoBehaviour
{
    private bool active;

    private void Start()
    {
        active = false;
    }

    public void Activate()
    {
        active = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!active)
            return;

        if (other.CompareTag("Player"))
        {
            DataManager.AddPoints((int) (10 * LevelManager.Multiplier));
            Destroy(gameObject);
        }
    }
}
