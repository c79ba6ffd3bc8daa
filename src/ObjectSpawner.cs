/*
 * Places level objects using a weight grid: cells whose map value is 1 start at 0 and all others
 * at 255, and smoothing passes lower weights near zero cells. Each pick draws a cell with
 * probability proportional to its weight, then zeroes a block around it and re-smooths the ring
 * beyond. Later picks therefore keep away from earlier ones and from zero cells. Spawn reserves
 * space for generators first, then portals, barrels and random objects. In play mode it raises
 * OnSpawned; otherwise it updates the nav mesh and spawns enemies itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    [Header("Prefabs")]
    [SerializeField] GameObject acidGenerator;
    [SerializeField] GameObject trapDoor;
    [SerializeField] GameObject coinPile;
    [SerializeField] GameObject entryPortal;
    [SerializeField] GameObject exitPortal;
    [SerializeField] GameObject barrel;
    [SerializeField] GameObject cannon;
    [SerializeField] List<GameObject> objects;

    [Header("Counts")]
    [SerializeField] int cycles = 3;
    [SerializeField] int acidGenerators = 5;
    [SerializeField] int barrels = 10;
    [SerializeField] int cannons = 10;
    [SerializeField] int objectCount = 50;

    /// <summary>
    /// Static and replaced by each Spawn, so it holds the latest spawn's weights.
    /// </summary>
    public static Grid grid;
    /// <summary>
    /// Set only by the entry portal's SpawnObject call, in grid-centred coordinates.
    /// </summary>
    public static Vector3 entryPortalPosition;

    public static Action OnSpawned;

    public void Spawn(MapData mapData)
    {
        grid = new Grid(mapData);
        for (int i = 0; i < cycles; i++)
        {
            grid.Recalculate();
        }

        for (int i = 0; i < acidGenerators; i++)
        {
            SpawnGenerator();
        }

        // Cannons are placed by physics raycast, a frame later in play mode, and reserve no grid
        // cells.
        StartCoroutine(SpawnCannons());

        // Portals and barrels each reserve radius 3, a block of up to 7 × 7 cells.
        SpawnObject(entryPortal, 3, true);
        SpawnObject(exitPortal, 3);
        for (int i = 0; i < barrels; i++)
            SpawnObject(barrel, 3);

        for (int i = 0; i < objectCount; i++)
        {
            int r = Utils.RandomInt(0, objects.Count);
            // Every prefab in objects needs an Object component, whose around value sets its
            // reserved radius.
            SpawnObject(objects[r], objects[r].GetComponent<Object>().around);
        }

        if (Application.isPlaying)
        {
            OnSpawned?.Invoke();
        }
        else
        {
            FindAnyObjectByType<NavMeshManager>().UpdateNavMesh();
            FindAnyObjectByType<EnemySpawner>().Spawn();
        }
    }

    private void SpawnObject(GameObject prefab, int around, bool entry = false)
    {
        // This pick also zeroes the surrounding cells, so the next call cannot land inside this
        // object's block.
        Vector3 position = grid.GetRandomPosition(around);
        Quaternion rotation = Quaternion.Euler(0, Utils.RandomFloat(0, 360), 0);
        Instantiate(prefab, position, rotation, transform);
        if (entry)
            entryPortalPosition = position;
    }

    private IEnumerator SpawnCannons()
    {
        // Outside play mode no frame resumes a coroutine, so it runs through at once.
        if (Application.isPlaying)
            yield return null;
        for (int i = 0; i < cannons; i++)
            SpawnCannon();
    }

    private void SpawnCannon()
    {
        // Cannons use around 0 without recalculation, so they reserve no cells. The ray starts one
        // unit above a weighted random cell and points along a multiple of 45 degrees around y.
        Vector3 position = grid.GetRandomPosition(0, false);
        Vector3 dir = Quaternion.Euler(0, 45 * Utils.RandomInt(0, 8), 0) * Vector3.forward;
        // When no Wall-layer collider is hit, that cannon is skipped, so fewer than cannons may
        // appear.
        if (!Physics.Raycast(new Ray(position + Vector3.up, dir), out RaycastHit hit, float.MaxValue, LayerMask.GetMask("Wall")))
            return;
        // The cannon sits on the hit point and faces along the wall's surface normal.
        Instantiate(cannon, hit.point, Quaternion.LookRotation(hit.normal), transform);
    }

    private void SpawnGenerator()
    {
        // Two cells 6 rows apart in y, each reserving radius 3. The generator goes on the higher
        // one; the trap door and coin pile share the lower one.
        Vector3[] positions = grid.GetRandomPositions(6, 3, 3);
        Instantiate(acidGenerator, positions[1], Quaternion.LookRotation(new Vector3(-1, 0, -1)), transform);
        GameObject trapDoorGO = Instantiate(trapDoor, positions[0], Quaternion.identity, transform);
        GameObject coinPileGO = Instantiate(coinPile, positions[0], Quaternion.identity, transform);
        // Each trap door is linked to the coin pile spawned at its own position.
        trapDoorGO.GetComponent<TrapDoor>().coinPile = coinPileGO;
    }

    public class Grid
    {
        public int[,] Nodes { get; private set; }
        /// <summary>
        /// Recomputed on every read by scanning all cells, and each weighted pick reads it once.
        /// </summary>
        public int Sum
        {
            get
            {
                int sum = 0;
                for (int x = 0; x < Nodes.GetLength(0); x++)
                {
                    for (int y = 0; y < Nodes.GetLength(1); y++)
                    {
                        sum += Nodes[x, y];
                    }
                }
                return sum;
            }
        }

        public Grid(MapData mapData)
        {
            Nodes = new int[mapData.width, mapData.height];
            for (int x = 0; x < mapData.width; x++)
            {
                for (int y = 0; y < mapData.height; y++)
                {
                    // 0 and 255 are the only starting weights; smoothing gives values in between.
                    Nodes[x, y] = mapData.heightMap[x, y] == 1 ? 0 : 255;
                }
            }
        }

        /// <summary>
        /// Zero cells stay zero, and every other cell becomes the truncated mean of its up to 8
        /// in-bounds neighbours. Example: 5 neighbours at 255 and 3 at 0 give 1275 / 8 = 159. The
        /// update is in place, so cells later in the scan average values already changed in the
        /// same pass.
        /// </summary>
        public void Recalculate()
        {
            for (int x = 0; x < Nodes.GetLength(0); x++)
            {
                for (int y = 0; y < Nodes.GetLength(1); y++)
                {
                    if (Nodes[x, y] == 0) continue;
                    Nodes[x, y] = MeanAround(x, y);
                }
            }
        }

        /// <summary>
        /// Same smoothing limited to a square of side 2 × around + 1, clipped to the grid.
        /// </summary>
        public void RecalculateAround(int x, int y, int around)
        {
            for (int i = x - around; i <= x + around; i++)
            {
                for (int j = y - around; j <= y + around; j++)
                {
                    if (i < 0 || i >= Nodes.GetLength(0) || j < 0 || j >= Nodes.GetLength(1))
                        continue;

                    if (Nodes[i, j] == 0) continue;

                    Nodes[i, j] = MeanAround(i, j);
                }
            }
        }
        /// <summary>
        /// Edge and corner cells average only their in-bounds neighbours: 5 on an edge, 3 in a
        /// corner.
        /// </summary>
        private int MeanAround(int x, int y)
        {
            int sum = 0;
            int count = 0;

            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    if (i == 0 && j == 0) continue;
                    if (x + i < 0 || x + i >= Nodes.GetLength(0) || y + j < 0 || y + j >= Nodes.GetLength(1))
                        continue;

                    sum += Nodes[x + i, y + j];
                    count++;
                }
            }

            return sum / count;
        }

        /// <summary>
        /// Does nothing when the centre is outside the grid. Otherwise it zeroes a square of side 2
        /// × around + 1 clipped to bounds; around 0 zeroes just the centre.
        /// </summary>
        public void FillAround(int x, int y, int around)
        {
            if (x < 0 || x >= Nodes.GetLength(0) || y < 0 || y >= Nodes.GetLength(1))
                return;

            for (int i = x - around; i <= x + around; i++)
            {
                for (int j = y - around; j <= y + around; j++)
                {
                    if (i >= 0 && i < Nodes.GetLength(0) && j >= 0 && j < Nodes.GetLength(1))
                    {
                        Nodes[i, j] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Weighted pick: walks the cumulative sum until it passes a random r in the total weight.
        /// Cell (0,0) maps to (-w/2, 0, -h/2). Throws if no cell is reached.
        /// </summary>
        public Vector3 GetRandomPosition(int around, bool recalculate = true)
        {
            // The scan runs x-major, with y inside. Example: weights 0, 100, 50 in scan order and
            // r = 120 give running sums 0, 100, 150, so the third cell is picked. A zero cell
            // never raises the sum, so it is never picked.
            int r = Utils.RandomInt(0, Sum);
            int current = 0;
            for (int x = 0; x < Nodes.GetLength(0); x++)
            {
                for (int y = 0; y < Nodes.GetLength(1); y++)
                {
                    current += Nodes[x, y];
                    if (current > r)
                    {
                        if (recalculate)
                        {
                            FillAround(x, y, around);
                            // Re-smoothing two cells past the zeroed block lowers the ring around
                            // it, making later picks less likely right next to it.
                            RecalculateAround(x, y, around + 2);
                        }
                        // For a width of 100, cell x 0 maps to -50 and cell 99 to 49.
                        return new Vector3(x - Nodes.GetLength(0) / 2f, 0, y - Nodes.GetLength(1) / 2f);
                    }
                }
            }
            throw new System.Exception("Something went wrong when getting position from grid.");
        }

        /// <summary>
        /// Picks a pair of cells (x, y) and (x, y + space), both nonzero. Each cell is reserved
        /// with its own radius, and the result is the lower cell first.
        /// </summary>
        public Vector3[] GetRandomPositions(int space, int around1, int around2, int depth = 0)
        {
            if (depth > 10)
                throw new System.Exception("Something went wrong when getting position from grid.");

            int top = 0;
            // Rows stop space short of the top so y + space stays in range. top sums lower-cell
            // weights over pairs whose upper cell is nonzero; bottom does the same for upper
            // cells.
            for (int y = 0; y < Nodes.GetLength(1) - space; y++)
            {
                for (int x = 0; x < Nodes.GetLength(0); x++)
                {
                    if (Nodes[x, y + space] == 0) continue;
                    top += Nodes[x, y];
                }
            }
            int bottom = 0;
            for (int y = space; y < Nodes.GetLength(1); y++)
            {
                for (int x = 0; x < Nodes.GetLength(0); x++)
                {
                    if (Nodes[x, y - space] == 0) continue;
                    bottom += Nodes[x, y];
                }
            }
            int r0 = Utils.RandomInt(0, top);
            int r1 = Utils.RandomInt(0, bottom);
            // Unlike GetRandomPosition, this scan runs y-major and uses >=. Example: pairs (100,
            // 50) and (200, 150) with r0 + r1 = 200 give running sums 150, then 500, so the second
            // pair is chosen.
            int current = 0;
            for (int y = 0; y < Nodes.GetLength(1) - space; y++)
            {
                for (int x = 0; x < Nodes.GetLength(0); x++)
                {
                    if (Nodes[x, y] == 0) continue;
                    if (Nodes[x, y + space] == 0) continue;

                    current += Nodes[x, y];
                    current += Nodes[x, y + space];
                    // The target is r0 + r1 and is compared with the running sum of both cells'
                    // weights; top and bottom count only these free pairs, so the walk reaches it.
                    if (current >= r0 + r1)
                    {
                        FillAround(x, y, around1);
                        RecalculateAround(x, y, around1 + 2);
                        // The upper cell's fill and re-smoothing run after the lower cell's, so
                        // they see the zeros it just wrote.
                        FillAround(x, y + space, around2);
                        RecalculateAround(x, y + space, around2 + 2);
                        return new Vector3[] {
                            new Vector3(x - Nodes.GetLength(0) / 2f, 0, y - Nodes.GetLength(1) / 2f),
                            new Vector3(x - Nodes.GetLength(0) / 2f, 0, y + space - Nodes.GetLength(1) / 2f),
                        };
                    }
                }
            }
            return GetRandomPositions(space, around1, around2, depth + 1);
        }
    }
}
