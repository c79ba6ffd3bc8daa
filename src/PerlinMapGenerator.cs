/*
 * Sums octaves of Unity Perlin noise into a float map, each octave with its own random offset.
 * Each sample is shifted from roughly 0..1 to -1..1, so the total spans about the sum of all
 * amplitudes either way. With lacunarity 2 and persistance 0.5, the octaves run at frequencies 1,
 * 2, 4 and amplitudes 1, 0.5, 0.25.
 */
using UnityEngine;

public static class PerlinMapGenerator
{
    public static float[,] GeneratePerlinMap(int width, int height, int scale, int octaves, float persistance, float lacunarity)
    {
        float[,] map = new float[width, height];

        Vector2[] octaveOffsets = new Vector2[octaves];
        for (int i = 0; i < octaves; i++)
        {
            float offsetX = Utils.RandomInt(-100000, 100000);
            float offsetY = Utils.RandomInt(-100000, 100000);
            octaveOffsets[i] = new Vector2(offsetX, offsetY);
        }

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                map[x, y] = 0f;

                float amplitude = 1;
                float frequency = 1;

                for (int i = 0; i < octaves; i++)
                {
                    // Coordinates are centred on the map before scaling, so zooming happens about
                    // the middle. Example: x = 0, width 100, scale 20 gives -2.5, then -5 at
                    // frequency 2.
                    float sampleX = (x - width / 2f) / scale * frequency + octaveOffsets[i].x;
                    float sampleY = (y - height / 2f) / scale * frequency + octaveOffsets[i].y;
                    float noise = Mathf.PerlinNoise(sampleX, sampleY) * 2f - 1f;
                    map[x, y] += noise * amplitude;

                    frequency *= lacunarity;
                    amplitude *= persistance;
                }
            }
        }
        return map;
    }
}
