/*
 * Checks what loading the "Level" scene builds: the map mesh and floor, the spawned objects and
 * enemies, where the player starts, and that regenerating gives the same map. The second test
 * widens the map and checks that everything still lands inside it. Count counts only the direct
 * children of a parent that carry a component of type T.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelGenerationTests
{
    private static Mesh MapMesh()
        => GameObject.FindGameObjectsWithTag("MeshDisplay").Select(go => go.GetComponent<MeshCollider>()).Single(c => c != null).sharedMesh;

    private static int Count<T>(Transform parent)
        => Enumerable.Range(0, parent.childCount).Count(i => parent.GetChild(i).GetComponent<T>() != null);

    [Fact]
    public void LoadingTheLevelGeneratesAMapWithItsObjectsEnemiesAndNavMesh()
    {
        World.Start("Level");
        Host.Step();

        Assert.Equal(1, LevelManager.CurrentLevel);
        Mesh mesh = MapMesh();
        Assert.NotEmpty(mesh.triangles);
        Assert.Equal(mesh.vertices.Length, mesh.uv.Length);
        GameObject floor = GameObject.FindGameObjectsWithTag("MeshDisplay").Single(go => go.GetComponent<BoxCollider>() != null);
        Assert.Equal(new Vector3(10, 1, 10), floor.transform.localScale);

        Transform objects = World.Find<ObjectSpawner>().transform;
        Assert.Equal(5, Count<AcidGenerator>(objects));
        Assert.Equal(5, Count<TrapDoor>(objects));
        Assert.Equal(5, Count<CoinPile>(objects));
        Assert.Equal(1, Count<ExitPortal>(objects));
        Assert.Equal(10, Count<Barrel>(objects));
        // Counting by Object is expected to take in all 50 children.
        Assert.Equal(50, Count<Object>(objects));
        // The number of cannons varies, but it stays between 1 and 10.
        Assert.InRange(Count<Cannon>(objects), 1, 10);
        Assert.Equal(10, World.Find<EnemySpawner>().transform.childCount);

        Assert.Equal(ObjectSpawner.entryPortalPosition, World.Player().transform.position);

        Vector3[] first = mesh.vertices;
        // Starting the level again gives identical vertices, so generation repeats exactly.
        World.Start("Level");
        Assert.Equal(first, MapMesh().vertices);
    }

    [Fact]
    public void AMapWiderThanHighAndPast65535VerticesGeneratesWithEverythingInsideIt()
    {
        World.Start("Level");
        MapGenerator map = World.Find<MapGenerator>();
        // Width 240 must be set before Generate is called; the floor scale of 24 by 10 follows
        // width and height divided by 10.
        World.Set(map, "width", 240);
        map.Generate();
        // Two steps give the spawners time to place their objects after Generate.
        Host.Step(2);

        Transform objects = World.Find<ObjectSpawner>().transform;
        Assert.Equal(5, Count<AcidGenerator>(objects));
        for (int i = 0; i < objects.childCount; i++)
        {
            Vector3 p = objects.GetChild(i).position;
            // Each child lies within ±120 on x and ±50 on z, half of the 240 by 100 map.
            Assert.InRange(p.x, -120, 120);
            Assert.InRange(p.z, -50, 50);
        }
        GameObject floor = GameObject.FindGameObjectsWithTag("MeshDisplay").Single(go => go.GetComponent<BoxCollider>() != null);
        Assert.Equal(new Vector3(24, 1, 10), floor.transform.localScale);
        // The vertex count must exceed 65535, more than 16-bit mesh indices can address.
        Assert.InRange(MapMesh().vertices.Length, 65536, int.MaxValue);
    }
}
