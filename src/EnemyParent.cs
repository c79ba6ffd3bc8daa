/*
 * Holds one enemy's shared health, activity and death flags and switches between its normal and
 * flipped bodies. Start shows the body that matches the current perspective and sets health to
 * maxHealth times LevelManager.Multiplier. Each perspective change destroys a dead enemy.
 * Otherwise it swaps bodies, giving the incoming one the outgoing body's x and z with y set to 1
 * for flipped or 0 for normal, and plays a burst where the outgoing body stood.
 */
using UnityEngine;

public class EnemyParent : MonoBehaviour
{
    public float maxHealth = 100;
    public float health;
    public bool active;
    public bool dead;
    [SerializeField]
    private GameObject normalChild;
    [SerializeField]
    private GameObject flippedChild;
    [SerializeField]
    private ParticleSystem particleBurst;

    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += Flip;
    }
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= Flip;
    }

    private void Start()
    {
        health = maxHealth * LevelManager.Multiplier;

        if (FlipManager.flipped)
        {
            normalChild.SetActive(false);
            flippedChild.SetActive(true);
        }
        else
        {
            normalChild.SetActive(true);
            flippedChild.SetActive(false);
        }
    }

    private void Flip()
    {
        if (dead)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 burstPosition;

        if (FlipManager.flipped) //perspective switched to flipped
        {
            normalChild.SetActive(false);
            flippedChild.SetActive(true);
            burstPosition = normalChild.transform.position;
            // E.g. a normal body at (3, 0, 7) puts the flipped body at (3, 1, 7).
            flippedChild.transform.position = new Vector3(burstPosition.x, 1, burstPosition.z);
        }
        else //perspective switched to normal
        {
            normalChild.SetActive(true);
            flippedChild.SetActive(false);
            burstPosition = flippedChild.transform.position;
            normalChild.transform.position = new Vector3(burstPosition.x, 0, burstPosition.z);
        }

        if (burstPosition != Vector3.zero) //if enemy isn't spawned yet - don't create vfx
            Instantiate(particleBurst, burstPosition, Quaternion.identity);
    }
}
