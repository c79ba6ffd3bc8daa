/*
 * Drives MapGenerator in edit mode through Host.Inspect, the way the inspector's button and field
 * changes do. Texture mode draws the height map and exports it as a PNG, autoUpdate regenerates on
 * a change, and Mesh mode spawns the objects together with a nav mesh. The expected pixels are
 * rebuilt by seeding Utils with Scenes.LevelSeed and calling HeightMapGenerator directly.
 */
using System.IO;
using System.Linq;
using StbImageSharp;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class MapTextureTests
{
    [Fact]
    public void InEditModeTheInspectorShowsTheMapAsATextureExportsItAndRegeneratesIt()
    {
        // The editor opens before any level is played; a test before this one may have left a boss level.
        typeof(LevelManager).GetProperty("CurrentLevel").SetValue(null, 0);
        World.Start("Level", playing: false);
        // The export folder is created under persistentDataPath, and dataPath is pointed there so
        // cave.png is written to that folder.
        string data = Path.Combine(Host.persistentDataPath, "Assets");
        Directory.CreateDirectory(Path.Combine(data, "Export"));
        Host.dataPath = data;
        MapGenerator map = World.Find<MapGenerator>();
        World.Set(map, "mode", Mode.Texture);
        map.export = true;
        map.exportName = "cave";

        Host.Inspect(map, clicked: "Generate");
        GameObject display = GameObject.FindGameObjectsWithTag("TextureDisplay").Single();
        Texture2D texture = display.GetComponent<Renderer>().sharedMaterial.mainTexture;
        Utils.SetRandomSeed(Scenes.LevelSeed);
        // These arguments give the same 100 by 100 grid the generator draws, which matches the
        // PNG's size.
        int[,] heights = HeightMapGenerator.GenerateHeightMap(100, 100, 50, 10, 3, 10, 10);
        // Height 0 is drawn white, 1 black and 2 red.
        Color[] colors = { Color.white, Color.black, Color.red };
        ImageResult png = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(data, "Export", "cave.png")), ColorComponents.RedGreenBlueAlpha);
        Assert.Equal((100, 100), (png.Width, png.Height));
        for (int x = 0; x < 100; x++)
        {
            for (int y = 0; y < 100; y++)
            {
                Assert.Equal(colors[heights[x, y]], texture.GetPixel(x, y));
                // PNG rows run from the top while texture y counts from the bottom, and each pixel
                // takes 4 RGBA bytes, so x 0, y 0 is at byte 39600. The green byte at +1 is 255
                // only for white.
                int at = ((99 - y) * 100 + x) * 4;
                Assert.Equal(heights[x, y] == 0 ? 255 : 0, png.Data[at + 1]);
            }
        }

        map.autoUpdate = true;
        World.Set(map, "seed", 7);
        // With autoUpdate on, a changed seed replaces the display object, destroys the old one and
        // gives at least one different pixel.
        Host.Inspect(map, changed: true);
        GameObject regenerated = GameObject.FindGameObjectsWithTag("TextureDisplay").Single();
        Assert.True(display == null);
        Texture2D other = regenerated.GetComponent<Renderer>().sharedMaterial.mainTexture;
        Assert.Contains(Enumerable.Range(0, 100 * 100), i => other.GetPixel(i % 100, i / 100) != texture.GetPixel(i % 100, i / 100));

        map.autoUpdate = false;
        // With autoUpdate off, a change alone does not regenerate the map.
        Host.Inspect(map, changed: true);
        Assert.Same(regenerated, GameObject.FindGameObjectsWithTag("TextureDisplay").Single());

        World.Set(map, "mode", Mode.Mesh);
        Host.Inspect(map, clicked: "Generate");
        Transform objects = World.Find<ObjectSpawner>().transform;
        Assert.Contains(Enumerable.Range(0, objects.childCount), i => objects.GetChild(i).GetComponent<Cannon>() != null);
        // The nav mesh can already be sampled at the entry portal right after Generate.
        Assert.True(NavMesh.SamplePosition(ObjectSpawner.entryPortalPosition, out _, 1, NavMesh.AllAreas), "in edit mode the nav mesh is built at once");
    }
}
