/*
 * Builds the blocks of one chunk from seeded Perlin noise. For each column it samples a surface
 * height and a cave value from world coordinates. It then spawns a cube per cell, registers it
 * with the Chunk, converts the cell to an absolute height and hands it to the generator for the
 * current world type. Those generators compare the height with the surface to pick water, sand,
 * snow, grass, ore, stone or air, and expose the chunk when a cell reaches the surface.
 * TreeSpawner reuses the static height functions, so trees find the same surface.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkBlocks : MonoBehaviour
{
    [SerializeField] private GameObject cube;
    private Chunk chunk;
    private List<Vector2> trees = new List<Vector2>();

    /// <summary>
    /// ground is the base height added to every terrain value; caveLevel, caveShift and
    /// caveThreshold place and size the cave band.
    /// </summary>
    private static int ground = 20;
    private static int scale = 30;
    private static int caveScale = 8;
    private static int caveLevel = 8;
    private static float caveThreshold = 3;
    private static float caveSize = 0.15f;
    private static float caveShift = 1f;
    private static float size = 0.05f;

    /// <summary>
    /// Absolute heights: empty cells up to waterLevel fill with water, a surface at or below
    /// waterLevel + 1 gets sand, and cells at or above snowPeak become snow.
    /// </summary>
    public static readonly float waterLevel = 33;
    public static readonly float snowPeak = 50f;


    //this function creates (spawns) a 5x5x5 grid of blocks that composes a complete chunk.
    public void SpawnChunk(int seed)
    {
        //we approacgh it by simply going through the coordinate planes
        // and cubing them out.

        chunk = transform.root.gameObject.GetComponent<Chunk>();
        for (int x = 0; x < Spawner.width; x++)
        {
            for (int z = 0; z < Spawner.length; z++)
            {
                // Samples use world columns (local + chunk location * chunk size) so the noise
                // continues across chunk borders.
                float height = GetPerlinValue(x + chunk.GetLocation().x * Spawner.width, z + chunk.GetLocation().z * Spawner.length);

                float cavePerlin = GetCavePerlin(x + chunk.GetLocation().x * Spawner.width, z + chunk.GetLocation().z * Spawner.length);



                // Truncated for comparison with integer cell heights.
                int usableHeight = (int)height;
                for (int y = 0; y < Spawner.height; y++)
                {
                    Vector3 spawningCoordinate = new Vector3(x, y, z) + transform.position;
                    GameObject spawned = Instantiate(cube, spawningCoordinate, Quaternion.identity);
                    spawned.transform.SetParent(transform);
                    Block b = spawned.GetComponent<Block>();

                    b.parentChunk = chunk;
                    b.localPos = spawningCoordinate - transform.position;

                    b.typeName = "dirt";

                    chunk.addBlock(spawned.GetComponent<Block>(), x, y, z);
                    // Absolute height of the cell, where the top layer (location y 0) spans
                    // chunksY*5 to chunksY*5 + 4. Example with chunksY 10, location y 3 and y 2: 2
                    // + 7*5 = 37.
                    int pureYlevel = (y + (int)((Spawner.instance.chunksY - chunk.GetLocation().y) * Spawner.height));
                    if (Overlord.type == Overlord.WorldType.Countryside)
                    {
                        CountrysideWorldGen(b, pureYlevel, usableHeight, height, cavePerlin);
                    }
                    else if(Overlord.type == Overlord.WorldType.Mountain)
                    {
                        MountainWorldGen(b, pureYlevel, usableHeight, height, cavePerlin);
                    }
                    else if(Overlord.type == Overlord.WorldType.Desert)
                    {
                        DesertWorldGen(b, pureYlevel, usableHeight, height, cavePerlin);
                    }

                    
                }
            }
        }
    }

    /// <summary>
    /// Checks run in order: above the surface is water up to waterLevel or else air; near sea level
    /// the top two cells become sand; high cells become snow; the surface cell becomes grass. More
    /// than 3 below the noise height a cell becomes ore or stone, and caves may then clear it.
    /// </summary>
    private void CountrysideWorldGen(Block spawned, int blockY, int h, float perlin, float cavePerlin)
    {
        if (blockY > h)
        {
            //we're above sea level
            if (blockY <= waterLevel)
            {
                spawned.SetBlock("water4");
            }
            else
            {
                spawned.gameObject.SetActive(false);
            }
        }
        else if (h <= waterLevel + 1 && blockY > h - 2)
        {
            //we are above sea level, but within 2 blocks height. Sand to allow for gradual slope over long radius.
            spawned.SetBlock("sand");
        }
        else if (blockY >= snowPeak)
        {
            //we're in a mountain.
            spawned.SetBlock("snow");
        }
        else if (blockY == h)
        {
            //we're at the top of the world.
            spawned.SetBlock("grass");
        }
        // A cell at or above the surface means the chunk touches open space, so the chunk is
        // exposed.
        if (blockY >= h)
        {
            chunk.Expose();
        }
        //udnerground
        if (perlin - blockY > 3)
        {
            //so if we are deeper than 4 blocks down...
            //randomize between stone, metal, and gold deposits
            if (Random.Range(0, 50) == 25)
            {
                spawned.SetBlock("metal");
            }
            else if (Random.Range(0, 200) == 25)
            {
                spawned.SetBlock("gold");
            }
            else
            {
                spawned.SetBlock("stone");
            }

            //cave generation
            if (Mathf.Abs(blockY - (perlin - ground) / caveShift - caveLevel) < cavePerlin - caveThreshold)
            {
                spawned.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Same rules as the countryside generator, except the cave band rises only 1/1.3 as fast as
    /// the surface.
    /// </summary>
    private void MountainWorldGen(Block spawned, int blockY, int h, float perlin, float cavePerlin)
    {
        if (blockY > h)
        {
            //we're above sea level
            if (blockY <= waterLevel)
            {
                spawned.SetBlock("water4");
            }
            else
            {
                spawned.gameObject.SetActive(false);
            }
        }
        else if (h <= waterLevel + 1 && blockY > h - 2)
        {
            //we are above sea level, but within 2 blocks height. Sand to allow for gradual slope over long radius.
            spawned.SetBlock("sand");
        }
        else if (blockY >= snowPeak)
        {
            //we're in a mountain.
            spawned.SetBlock("snow");
        }
        else if (blockY == h)
        {
            //we're at the top of the world.
            spawned.SetBlock("grass");
        }
        if (blockY >= h)
        {
            chunk.Expose();
        }
        //udnerground
        if (perlin - blockY > 3)
        {
            //so if we are deeper than 4 blocks down...
            //randomize between stone, metal, and gold deposits
            if (Random.Range(0, 50) == 25)
            {
                spawned.SetBlock("metal");
            }
            else if (Random.Range(0, 200) == 25)
            {
                spawned.SetBlock("gold");
            }
            else
            {
                spawned.SetBlock("stone");
            }

            //cave generation

            if (Mathf.Abs(blockY - (perlin - ground) / (1.3f*caveShift) - caveLevel) < cavePerlin - caveThreshold)
            {
                spawned.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Has no water, snow or grass: air above the surface, sand at and below it, and ore or stone
    /// more than 5 below. The cave test runs at every depth, not only underground.
    /// </summary>
    private void DesertWorldGen(Block spawned, int blockY, int h, float perlin, float cavePerlin)
    {
        if (blockY > h)
        {
            spawned.gameObject.SetActive(false);
        }
        else
        {
            spawned.SetBlock("sand");
        }
        if (blockY >= h)
        {
            chunk.Expose();
        }
        //udnerground
        if (perlin - blockY > 5)
        {
            //randomize between stone, metal, and gold deposits
            if (Random.Range(0, 50) == 25)
            {
                spawned.SetBlock("metal");
            }
            else if (Random.Range(0, 200) == 25)
            {
                spawned.SetBlock("gold");
            }
            else
            {
                spawned.SetBlock("stone");
            }
        }

        //cave generation
        if (Mathf.Abs(blockY - (perlin - ground) / (caveShift) - caveLevel) < cavePerlin - caveThreshold)
        {
            spawned.gameObject.SetActive(false);
        }
    }

    //takes world coords and transforms them into a perlin value
    public static float GetPerlinValue(float x, float y)
    {
        // Dispatches by world type; an unmatched type gives a flat surface at ground + 20.
        if(Overlord.type == Overlord.WorldType.Countryside)
        {
            return RegularGen(x, y);
        }
        else if (Overlord.type == Overlord.WorldType.Mountain)
        {
            return MountainGen(x, y);
        }

        else if (Overlord.type == Overlord.WorldType.Desert)
        {
            return DesertGen(x, y);
        }
        return ground + 20;
    }

    /// <summary>
    /// Three octaves at seed-derived offsets: two at base frequency up to 30 each and one at double
    /// frequency up to 15. Their sum divided by 2.5 gives roughly ground to ground + 30.
    /// </summary>
    public static float RegularGen(float x, float y)
    {
        float p1 = Mathf.PerlinNoise(Spawner.seed + x * size, Spawner.seed + y * size) * scale;
        float p2 = Mathf.PerlinNoise(Mathf.Pow(Spawner.seed, 0.7f) + x * size, Mathf.Pow(Spawner.seed, 0.7f) + y * size) * scale;
        float p3 = Mathf.PerlinNoise(Mathf.Pow(Spawner.seed, 0.5f) + x * size * 2, Mathf.Pow(Spawner.seed, 0.5f) + y * size * 2) * scale * 0.5f;
        return ((p1 + p3 + p2) / (2.5f)) + ground;
    }

    /// <summary>
    /// Double frequency and amplitude 39, so roughly ground to ground + 39.
    /// </summary>
    public static float MountainGen(float x, float y)
    {
        return Mathf.PerlinNoise(Spawner.seed + x * size*2, Spawner.seed + y * size*2) * scale*1.3f + ground;
    }
    /// <summary>
    /// Half frequency and amplitude 15 give gentle rises of roughly ground to ground + 15.
    /// </summary>
    public static float DesertGen(float x, float y)
    {
        return Mathf.PerlinNoise(Spawner.seed + x * size*0.5f, Spawner.seed + y * size*0.5f) * scale*0.5f + ground;
    }

    /// <summary>
    /// Offsets of seed*2 and seed/2 separate this from the terrain noise; the result is roughly 0
    /// to caveScale.
    /// </summary>
    public static float GetCavePerlin(float x, float y)
    {
        return Mathf.PerlinNoise(Spawner.seed * 2 + x * caveSize, Spawner.seed / 2 + y * caveSize) * caveScale;
    }
}
