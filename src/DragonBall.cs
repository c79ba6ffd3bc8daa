/*
 * Projectile that destroys itself ten seconds after being enabled or on any perspective change,
 * whichever comes first.
 */
using UnityEngine;

public class DragonBall : MonoBehaviour
{
    public float damage = 10;

    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += DestroyWrapper;
        Invoke("DestroyWrapper", 10f);
    }

    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= DestroyWrapper;
    }

    private void DestroyWrapper()
    {
        if (this.gameObject != null)
            Destroy(this.gameObject);
    }
}
