/*
 * Builds the world's grid of chunks in a coroutine while a loading camera shows progress. It
 * chooses or reloads the seed, then instantiates, names, locates and initializes each chunk.
 * Afterwards it spawns trees and replays each chunk's saved edits, then places the player and
 * switches cameras. It also maps world block coordinates to a chunk and a local cell, with chunk y
 * indices counting downward from the top.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    // 1 chunk is 5x5x5.
    public static int width = 5;
    public static int height = 5;
    public static int length = 5;
    public static int seed = 314;
    [SerializeField] private GameObject chunk;

    public int chunksX;
    public int chunksY;
    public int chunksZ;
    [SerializeField] private int atmosphereLayers;
    /// <summary>
    /// Flat index x + chunksX*y + chunksX*chunksY*z.
    /// </summary>
    private Chunk[] world;

    public static Spawner instance;
    public Miner PlayerMinerComponent;

    public static TMP_Text loadingText;

    [SerializeField] private LoadingPanel loader;
    public static bool finishedLoading = false;

    private string savePath;

    public Camera camera;
    public Camera loadingCam;

    public Player player;

    void Start()
    {
        finishedLoading = false;
        instance = this;
        world = new Chunk[chunksX * chunksY * chunksZ];
        PlayerMinerComponent.Start();
        savePath = Overlord.saveDirectory + "/worldInfo.chicken";
        CreateChunks();
    }

    private void CreateChunks()
    {
        StartCoroutine(GenerateWorld());
    }

    public Chunk GetChunk(int x, int y, int z)
    {
        // Returns null when the flat index falls outside the array.
        if (x + chunksX * y + chunksY * chunksX * z < world.Length && x + chunksX * y + chunksY * chunksX * z >= 0) {
            return world[x + chunksX * y + chunksY * chunksX * z];
        }

        return null;
    }

    public void setChunk(Chunk c, int x, int y, int z)
    {
        world[x + chunksX * y + chunksY * chunksX * z] = c;
    }

    public Block GetBlock(int x, int y, int z)
    {
        // Example with chunksY 10: y 37 gives layer 10 - 7 = 3 and local y 2, matching how
        // ChunkBlocks numbers heights.
        Chunk c = GetChunk(x / width, chunksY - y / height, z / length);
        if (c == null)
        {
            return null;
        }
        int mx = x % width;
        int my = y % height;
        int mz = z % length;
        return c.GetBlock(mx, my, mz);
    }

    private IEnumerator GenerateWorld()
    {
        camera.enabled = false;
        loadingCam.enabled = true;
        if (Overlord.OverwriteMode)
        {
            // Overwrite mode draws a new seed and saves it; otherwise the saved seed is read so
            // the world rebuilds identically.
            Random.InitState((int)(Time.deltaTime * Time.time * Random.Range(0, 10000)));
            seed = Random.Range(100, 100000);
            File.WriteAllText(savePath, seed.ToString());
        }
        else
        {
            seed = int.Parse(File.ReadAllText(savePath));
        }
        // Seeding here makes the ore and tree rolls repeat for the same seed.
        Random.InitState(seed);

        for (int x = 0; x < chunksX; x++)
        {
            for (int z = 0; z < chunksZ; z++)
            {
                for (int y = 0; y < chunksY; y++)
                {
                    // Layer y sits at world height -5y, so higher indices are lower.
                    Vector3 spawningSpot = new Vector3(x * width, -y * height, z * length);

                    Chunk newChunk = Instantiate(chunk, spawningSpot, Quaternion.identity).GetComponent<Chunk>();
                    // Layers above atmosphereLayers start flagged empty, and the first layer below
                    // them is exposed as the surface.
                    if (y < atmosphereLayers)
                    {
                        newChunk.emptyStart = true;
                    }
                    newChunk.SetIdentifier("Chunk." + x.ToString() + "." + z.ToString() + "." + y.ToString());
                    newChunk.SetLocation(new Vector3(x, y, z));
                    newChunk.Initialize();
                    setChunk(newChunk, x, y, z);
                    newChunk.SetSpawner(this);
                    if (y == atmosphereLayers)
                    {
                        newChunk.Expose();
                    }

                    //loading screen
                    if (loadingText != null)
                    {
                        // The count follows loop order; in a 4x4x4 world, x 1, z 2, y 3 gives 16 +
                        // 8 + 3 = 27 of 64, shown as 42%.
                        loadingText.text = "Loading . . . " + ((int)(100f * (x * chunksY * chunksZ + z*chunksY + y) / world.Length)).ToString() + "%\n" + ((x * chunksY * chunksZ + z*chunksY + y)).ToString() + " chunks loaded out of " + world.Length.ToString();
                    }
                }

                // Yields once per column of chunks so the loading text can redraw.
                yield return null;
            }
        }

        TreeSpawner.world = this;
        TreeSpawner.Spawn();

        // Saved edits are replayed after tree spawning, so logged changes take precedence over
        // generated trees.
        foreach (Chunk c in world)
        {
            c.ApplyChanges();
        }

        player.InitializePlayerPosition();

        loader.Begin();
        finishedLoading = true;
        //end loading screen
        Random.InitState((int)(Time.deltaTime * 12838));
        camera.enabled = true;
        loadingCam.enabled = false;
    }
}
