using System.Collections;
using UnityEngine;
using Unity.AI.Navigation;

/// <summary>
/// Rebuilds every NavMeshSurface on this object after objects are spawned.
/// </summary>
public class NavMeshManager : MonoBehaviour
{
    private void OnEnable()
    {
        ObjectSpawner.OnSpawned += UpdateNavMesh;
    }
    private void OnDisable()
    {
        ObjectSpawner.OnSpawned -= UpdateNavMesh;
    }

    public void UpdateNavMesh()
    {
        StartCoroutine(UpdateNavMeshAsync());
    }

    private IEnumerator UpdateNavMeshAsync()
    {
        // Waits a frame in play mode so spawned objects are in place before the bake; outside play
        // mode no frame resumes a coroutine, so it bakes at once.
        if (Application.isPlaying)
            yield return null;
        var navMeshSurfaces = GetComponents<NavMeshSurface>();
        foreach (var navMeshSurface in navMeshSurfaces)
        {
            navMeshSurface.BuildNavMesh();
        }
    }
}
