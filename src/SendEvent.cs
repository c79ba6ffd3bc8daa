/*
 * Forwards DoAttack and EnableAttack calls on this object to the target EnemyBase.
 */
using UnityEngine;

public class SendEvent : MonoBehaviour
{
    [SerializeField]
    private EnemyBase target;

    public void DoAttack()
    {
        target.DoAttack();
    }
    public void EnableAttack()
    {
        target.EnableAttack();
    }
}
