/*
 * Enemy spawned by the knight's dragon phase. It chases the NavMesh point nearest the player,
 * keeps facing the player, and fires one dragon ball 1/attackRate seconds after Start. A
 * projectile kill lowers the shared living count, and the kill that brings it to zero flips back
 * to the normal perspective and reactivates the stored knight.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Dragon : MonoBehaviour
{
    /// <summary>
    /// Set by the knight before it spawns dragons; cleared by the kill that brings the count to
    /// zero.
    /// </summary>
    public static GameObject knight;
    [SerializeField]
    private NavMeshAgent agent;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject dragonBallPrefab;
    [SerializeField]
    private float attackRate = 2;

    private Transform player;
    private bool killed;
    /// <summary>
    /// Static, so it counts the living dragons across all of them; one destroyed without a kill,
    /// as on a scene load, leaves the count too.
    /// </summary>
    private static int count = 0;
    void Start()
    {
        count++;
        player = FindAnyObjectByType<PlayerController>().transform;
        // Rotation is set by hand in FixedUpdate, so the agent neither turns the dragon nor aligns
        // its up axis.
        agent.updateRotation = false;
        agent.updateUpAxis = false;

        StartCoroutine(Attack());
    }
    private void FixedUpdate()
    {
        if (NavMesh.SamplePosition(player.position, out var hit, 500f, NavMesh.AllAreas))
            agent.SetDestination(hit.position);

        transform.rotation = Quaternion.LookRotation(Utils.Direction(transform.position, player.position), Vector3.forward);
    }
    IEnumerator Attack()
    {
        yield return new WaitForSeconds(1 / attackRate);

        Vector3 forward = Utils.Direction(transform.position, player.position);

        GameObject dragonBall = Instantiate(dragonBallPrefab, transform.position, Quaternion.identity);
        // An impulse of 15 toward the player, so the ball's speed depends on its mass.
        dragonBall.GetComponent<Rigidbody>().AddForce(forward * 15, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Projectile") && !killed)
        {
            // A second hit before destruction counts no second kill.
            killed = true;
            count--;
            // Zero here means this was the last one, e.g. 10 spawned and 10 killed.
            if (count == 0)
            {
                Debug.Log("All dragons are dead - flipping perspective.");
                FlipManager.Flip(Perspective.Normal);
                knight.SetActive(true);
                knight = null;
            }
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A killed dragon was already counted at the hit, so only other destructions lower the count
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        if (!killed)
            count--;
    }
}
