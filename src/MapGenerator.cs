using System;
using UnityEngine;

/// <summary>
/// Generates a random map and calls either the mesh generator or texture generator. Handles all map generation.
/// </summary>
public class MapGenerator : MonoBehaviour
{
    [SerializeField] private Mode mode; //generate using mesh or texture

    [Header("General properties")]
    [SerializeField] private int seed; //the seed used for generation
    
    [SerializeField, Range(10, 150)] private int width = 100; //the width of the map
    [SerializeField, Range(10, 150)] private int height = 100; //the height of the map
    [SerializeField] private float scale = 1; //the amount of space each tile represents
    [SerializeField] private float wallHeight = 5; //the height of the walls
    [SerializeField] private float tileAmount = 10; //the amount of tiling per wall

    [Header("Height map"), SerializeField, Range(0, 100)] private int fill = 50; 
    [SerializeField, Range(2, 20)] private int border = 10; 
    [SerializeField] private int cycles = 3; 
    [SerializeField] private int wallTreshold = 10;
    [SerializeField] private int roomTreshold = 10; 

    [Header("Perlin map"), SerializeField] private int perlinScale = 20; //the scale of the perlin noise
    [SerializeField] private int octaves = 4; //the amount of octaves
    [SerializeField] private float persistance = 0.5f;
    [SerializeField] private float lacunarity = 2;
    
    [Header("Editor")] 
    public bool autoUpdate;
    public bool export;
    public string exportName = "map";

    [Header("Deletion")]
    [SerializeField] private Transform objectSpawner;
    [SerializeField] private Transform enemySpawner;

    public static int enemyCount; //defined on generation so that level manager now what to use


    private void Awake()
    {
        // In play mode the seed is applied once in Awake, before Generate runs.
        Utils.SetRandomSeed(seed);
    }

    private void Start()
    {
        Generate();
    }

    /// <summary>
    /// Generates a new map.
    /// </summary>
    public void Generate()
    {
        if (Application.isPlaying)
        {
            DestroyPlaying();
        }
        else
        {
            // In the editor the seed is reset on every regenerate, so the same seed gives the same
            // map.
            Utils.SetRandomSeed(seed);
            DestroyInEditor();
        }
        
        Debug.Log("Generating " + (mode == Mode.Texture ? "texture" : "mesh") + " with seed: " + Utils.Seed);

        MapData mapData = GenerateMapData(); //creates both height and perlin maps
        
        MeshData meshData = MeshGenerator.GenerateMeshData(mapData, scale, wallHeight, tileAmount); //generates the mesh data from the map data

        switch (mode)
        {
            case Mode.Texture:
                GetComponent<TextureCreator>().DisplayTexture(mapData, exportName, export);
                break;
            case Mode.Mesh:
                GetComponent<MeshCreator>().DisplayMesh(meshData, mapData, wallHeight);
                // Objects are spawned only in mesh mode, after the mesh and its collider exist.
                FindAnyObjectByType<ObjectSpawner>().Spawn(mapData);
                break;
        }
    }

    private MapData GenerateMapData()
    {
        // Boss levels use a fixed fill of 30, which makes a more open arena.
        int fillAmount = LevelManager.IsBossLevel ? 30 : fill; //lower fill on arena levels
        
        int[,] heightMap = HeightMapGenerator.GenerateHeightMap(width, height, fillAmount, border, cycles,
            wallTreshold, roomTreshold);

        float[,] perlinMap =
            PerlinMapGenerator.GeneratePerlinMap(width, height, perlinScale, octaves, persistance, lacunarity);

        return new MapData(width, height, heightMap, perlinMap);
    }
    
    /// <summary>
    /// Destroys the current map when playing to generate a new one
    /// </summary>
    public void DestroyPlaying()
    {
        // On hard difficulty, the enemy count is read from the previous level's spawner before its
        // children are destroyed.
        enemyCount = DataManager.Instance.PlayerOptions.difficulty == Difficulty.hard ? enemySpawner.childCount : 0;
        
        //delete map display
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("TextureDisplay"))
        {
            // Destroy is deferred to the end of the frame, so objects removed here still exist
            // while Generate runs.
            Destroy(go);
        }
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("MeshDisplay"))
        {
            Destroy(go);
        }
        
        //delete objects
        for (int i = objectSpawner.childCount - 1; i >= 0; i--)
        {
            Destroy(objectSpawner.GetChild(i).gameObject);
        }
        
        //delete enemies
        for (int i = enemySpawner.childCount - 1; i >= 0; i--)
        {
            Destroy(enemySpawner.GetChild(i).gameObject);
        }
    }
    
    /// <summary>
    /// Destroys the current map in the editor to regenerate it
    /// </summary>
    public void DestroyInEditor()
    {
        enemyCount = 0;
        
        //delete map display
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("TextureDisplay"))
        {
            // In edit mode deferred Destroy cannot be used, so objects are removed at once.
            DestroyImmediate(go);
        }
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("MeshDisplay"))
        {
            DestroyImmediate(go);
        }
        
        //delete objects
        for (int i = objectSpawner.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(objectSpawner.GetChild(i).gameObject);
        }
        
        //delete enemies
        for (int i = enemySpawner.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(enemySpawner.GetChild(i).gameObject);
        }
    }
}

/// <summary>
/// Both maps are indexed [x, y] with sizes width by height.
/// </summary>
public readonly struct MapData
{
    public readonly int width;
    public readonly int height;
    public readonly int[,] heightMap;
    public readonly float[,] perlinMap;

    public MapData(int width, int height, int[,] heightMap, float[,] perlinMap)
    {
        this.width = width;
        this.height = height;
        this.heightMap = heightMap;
        this.perlinMap = perlinMap;
    }
}
