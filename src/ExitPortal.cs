/*
 * When the player enters this portal, it flips to the normal perspective if the view is flipped,
 * raises OnExit and regenerates the map through MapGenerator. On boss levels it starts hidden and
 * inactive until BlackKnight.OnDeath fires.
 */
using System;
using UnityEngine;

public class ExitPortal : MonoBehaviour
{
    public static Action OnExit;
    private bool activated = true;

    private void OnEnable()
    {
        BlackKnight.OnDeath += Activate;
    }

    private void OnDisable()
    {
        BlackKnight.OnDeath -= Activate;
    }

    void Start()
    {
        if (LevelManager.IsBossLevel)
        {
            activated = false;
            GetComponentInChildren<MeshRenderer>().enabled = false;
        }
    }

    private void Activate()
    {
        activated = true;
        GetComponentInChildren<MeshRenderer>().enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && activated)
        {
            Debug.Log("Player entered exit portal.");
            // Only toggles when the view is flipped, so a normal view is left as it is.
            if (FlipManager.flipped)
                FlipManager.Flip(Perspective.Toggle);
            OnExit?.Invoke();
            FindAnyObjectByType<MapGenerator>().Generate();
        }
    }
}
