/*
 * Shows map data as a point-filtered texture on an instantiated display object and can also export
 * it as PNG. Map value 0 becomes white, 2 red, and anything else black.
 */
using UnityEngine;

public class TextureCreator : MonoBehaviour
{
    [SerializeField] GameObject target;

    public void DisplayTexture(MapData mapData, string exportName, bool export)
    {
        GameObject mapDisplay = Instantiate(target, transform, true);

        Texture2D texture = CreateTexture(mapData);
        Renderer mapDisplayRenderer = mapDisplay.GetComponent<Renderer>();
        // Setting the shared material changes the texture for every renderer that uses this
        // material.
        mapDisplayRenderer.sharedMaterial.mainTexture = texture;
        mapDisplayRenderer.transform.localScale = new Vector3(texture.width, 1, texture.height);
        Vector3 scale = mapDisplay.transform.localScale;
        // The object is scaled to the texture's size, then halved in x and z: a 200 × 100 map
        // gives a scale of 100, 1, 50.
        mapDisplay.transform.localScale = new Vector3(scale.x / 2, scale.y, scale.z / 2);

        if (export)
            TextureExporter.ExportToPng(texture, exportName);
    }

    private Texture2D CreateTexture(MapData mapData)
    {
        Texture2D texture = new Texture2D(mapData.width, mapData.height)
        {
            filterMode = FilterMode.Point,
            wrapMode = TextureWrapMode.Repeat
        };

        Color[] colorMap = new Color[mapData.width * mapData.height];

        for (int y = 0; y < mapData.height; y++)
        {
            for (int x = 0; x < mapData.width; x++)
            {
                // Black is the default, so values other than 0, 1 and 2 also come out black.
                Color color = Color.black;

                switch (mapData.heightMap[x, y])
                {
                    case 0: color = Color.white; break;
                    case 1: color = Color.black; break;
                    case 2: color = Color.red; break;
                }
                // Pixels are stored row by row, indexed y × width + x: with width 4, cell (1, 2)
                // is at index 9.
                colorMap[y * mapData.width + x] = color;
            }
        }

        texture.SetPixels(colorMap);
        texture.Apply();
        return texture;
    }
}
