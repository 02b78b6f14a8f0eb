/*
 * At night it spawns a random enemy every spawnRate seconds from the set chosen by the world type,
 * placed at a random point relative to the terrain. On Start it resets the enemy counter and
 * rebuilds enemies from their saved JSON files. Spawned enemies get their prefab's name so
 * GetEnemy can match a saved name back to a prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

// Controls spawning enemies every spawnRate seconds on the right difficulty
public class EnemySpawner : MonoBehaviour
{

    //all enemy sets available
    public EnemySet[] sets;

    //bosses
    public EnemySet bosses;

    // Enemies spawn at this rate
    public float spawnRate = 5f;
    float spawnDelay;
    public static int enemyNumber;

    // Use this for initialization
    void Start()
    {
        // Numbering restarts at 0, so enemies created from here on write to file names like those
        // read below.
        enemyNumber = 0;
        LoadEnemies();
    }

    // Update is called once per frame
    void Update()
    {
        if (Overlord.IsNight())
        {
            spawnDelay += Time.deltaTime;
            if (spawnDelay > spawnRate)
            {
                spawnDelay = 0;
                Spawn();
            }
        }
    }

    // Spawns the enemy at a random location
    void Spawn()
    {
        float x = Random.Range(0, Spawner.instance.chunksX * Spawner.width);
        float z = Random.Range(0, Spawner.instance.chunksZ * Spawner.length);
        // Difficulty limits the choice: difficulty 2 allows indexes 0 to 2, fewer if the set is
        // smaller.
        int type = Random.Range(0, Mathf.Min(Overlord.difficulty + 1, sets[(int)Overlord.type].enemies.Length));

        // The truncated terrain noise at (x, z) is shifted down by the world's total block height
        // and raised by 2.
        float height = (int)ChunkBlocks.GetPerlinValue(x, z) - (Spawner.instance.chunksY * Spawner.height) + 2;
        Vector3 pos = new Vector3(x, height, z);
        // If a box of about 0.8 by 1.8 by 0.8 at that point overlaps any collider, the spawn is
        // skipped for this interval.
        if (!Physics.CheckBox(pos, new Vector3(0.4f, 0.9f, 0.4f)))
        {
            GameObject g = Instantiate(sets[(int)Overlord.type].enemies[type], pos, Quaternion.identity);
            
            // Instantiate adds a clone suffix to the name, and restoring the prefab name lets the
            // saved type be matched on load.
            g.name = sets[(int)Overlord.type].enemies[type].gameObject.name;
        }
    }

    //loads in all previous enemies for the world
    void LoadEnemies()
    {
        string path = Overlord.saveDirectory + "/enemies";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        IEnumerable<string> files = Directory.EnumerateFiles(path);
        foreach (string file in files)
        {
            // Overwrite mode deletes every saved enemy file instead of loading it.
            if (Overlord.OverwriteMode) {
                File.Delete(file);
                continue;
            }
            string json = File.ReadAllText(file);
            EnemyData data = JsonUtility.FromJson<EnemyData>(json);
            // Files of dead enemies stay on disk but are not respawned.
            if (data.health > 0)
            {
                
                GameObject enem = Instantiate(GetEnemy(data.type), data.position, Quaternion.identity);
                enem.GetComponent<Enemy>().InitializeHealth(data.health);
                enem.name = data.type;
            }
        }
    }

    //checks the type and returns
    GameObject GetEnemy(string name) {
        // The current set is searched before the bosses, and a name found in neither returns null.
        foreach (GameObject g in sets[(int)Overlord.type].enemies) {
            if (g.name == name) {
                return g;
            }
        }
        foreach (GameObject g in bosses.enemies) {
            if (g.name == name) {
                return g;
            }
        }
        return null;
    }
}
