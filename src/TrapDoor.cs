/*
 * Activates its coin pile once the door has moved more than 0.5 units toward negative z from its
 * start, e.g. from 4 to below 3.5, and then stops checking.
 */
using UnityEngine;

public class TrapDoor : MonoBehaviour
{
    [HideInInspector]
    public GameObject coinPile;

    private float initZ;
    private bool isOpen;

    private void Start()
    {
        initZ = transform.position.z;
    }

    private void FixedUpdate()
    {
        if (isOpen || coinPile == null)
            return;

        if (transform.position.z + 0.5f < initZ)
        {
            coinPile.GetComponent<CoinPile>().Activate();
            isOpen = true;
        }
    }
}
