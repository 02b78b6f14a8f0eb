/*
 * On nights whose count is a multiple of freq, spawns one boss at (25, 0, 25), with the boss
 * prefab chosen by the world type index.
 */
using UnityEngine;

public class BossSpawner : MonoBehaviour
{
    GameObject[] bosses;
    public int freq = 10;
    public EnemySpawner spawner;

    bool notSpawnedThisNight;
    // Start is called before the first frame update
    void Start()
    {
        notSpawnedThisNight = false;
        bosses = spawner.bosses.enemies;
    }

    // Update is called once per frame
    void Update()
    {
        if (Overlord.IsNight()) {
            if (Overlord.nightCount % freq == 0) {
                // The flag is set on any night that is not a multiple of freq and cleared after a
                // spawn, so with freq 10 each of nights 10 and 20 spawns a single boss.
                if (notSpawnedThisNight) {
                    GameObject g = Instantiate(bosses[(int)Overlord.type], new Vector3(25, 0, 25), Quaternion.identity);
                    g.name = bosses[(int)Overlord.type].name;
                    notSpawnedThisNight = false;
                }
            } 
            else
            {
                notSpawnedThisNight = true;
            }
        }
    }
}
