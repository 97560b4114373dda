/*
 * Builds a square heightmap by the diamond-square method and can turn it into a grayscale texture.
 * Create fills a (2^scale + 1)-square grid, halving the step each pass and halving the random
 * offset range with it. CreateTexture copies that grid into a repeating texture, one gray pixel
 * per point. Both take an optional System.Random, so a seeded source can be passed in.
 */
using System;
using UnityEngine;

public class DiamondSquare
{
    public static Texture2D CreateTexture(int scale, System.Random random = null)
    {
        if (random == null)
            random = new System.Random();
        
        float[,] points = Create(scale, random);

        // Must match the grid size Create uses: scale 3 gives 2^3 + 1 = 9, so a 9 by 9 texture.
        int size = (int)Mathf.Pow(2, scale) + 1;
        Texture2D texture = new Texture2D(size, size);
        texture.wrapMode = TextureWrapMode.Repeat;

        Color[] flattened = new Color[size * size];

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                // Texture row i, column j reads points[j, i], so the grid's first index is the x
                // axis.
                flattened[i * size + j] = new Color(points[j, i], points[j, i], points[j, i]);
            }
        }

        texture.SetPixels(flattened);
        texture.Apply();
        
        return texture;
    }

    public static float[,] Create(int scale, System.Random random = null, float height = 0.5f)
    {
        if (random == null)
            random = new System.Random();
        
        // Offset range for the first pass; each later pass uses half of it, so scale 3 runs three
        // passes with ±0.5, ±0.25 and ±0.125.
        float total = 0.5f;
        int size = (int)Mathf.Pow(2, scale) + 1;

        float[,] points = new float[size, size];

        // Need to set these four corners to something to start the diamonds.
        points[0, 0] = height;
        points[0, size-1] = height;
        points[size-1, 0] = height;
        points[size-1, size-1] = height;

        // The sum of each shape is always (powerOf2) + 1
        for (int shape = size - 1; shape >= 2; shape /= 2)
        {
            // half always gets a whole number since shape is always
            // a power of 2
            int half = shape / 2; 

            // Square Step
            for (int i = 0; i < size-1; i += shape)
            {
                for (int j = 0; j < size-1; j += shape)
                {
                    float center = points[i, j] + points[i + shape, j] + points[i, j + shape] + points[i + shape, j + shape];
                    if (center < 0.0)
                        center = 0.0f;
                    center = center / 4.0f;

                    points[i + half, j + half] = center + Range(-total, total, random);
                }
            }

            // Diamond Step
            for (int i = 0; i < size-1; i += half)
            {
                // Rows at even multiples of half start at column half and the others at column 0,
                // which picks out only the edge midpoints the square step left unset.
                for (int j = (i + half) % shape; j < size-1; j += shape)
                {
                    // Neighbours are read modulo size-1, so a point on the edge takes its missing
                    // neighbour from the opposite side and the map tiles.
                    float cross = points[(i - half + size-1) % (size-1), j] + points[(i + half) % (size-1), j] + points[i, (j + half) % (size-1)] + points[i, (j - half + size-1) % (size-1)];
                    if (cross < 0.0f)
                        cross = 0.0f;
                     cross = cross / 4.0f;

                     cross = cross + Range(-total, total, random);
                     points[i, j] = cross;
                     
                     // wrap values on the edges, remove
                     // this and adjust loop condition above
                     // for nonwrapping values.
                     if (i == 0)
                        points[size-1, j] = cross;
                     if (j == 0)
                        points[i, size-1] = cross;
                }
            }

            total *= 0.5f;
        }

        return points;
    }

    private static float Range(float min, float max, System.Random random)
    {
        float range = max - min;
        return min + (float)(range * random.NextDouble());
    }
}
