/*
 * Base enemy: tracks health, flashes a damage colour that fades back, burns in daylight, drops
 * items and saves its state as JSON to a file of its own. Start takes a file number from
 * EnemySpawner's static counter and registers Save with SaveManager. Die withdraws that, saves
 * once more and destroys the object. Subclasses run Start and Update through base, and the static
 * target is what CanSeeTarget tests against.
 */
using UnityEngine;
using System.IO;

public class Enemy : MonoBehaviour
{
    public int saveCount { get; set; }
    [SerializeField] protected float health = 10;
    public static GameObject target;

    public bool DayDeath = true;
    public Color DamageColor = Color.red;

    [SerializeField] Renderer renderer;
    Color initColor;

    protected void Start()
    {
        if (renderer == null)
        {
            renderer = GetComponentInChildren<Renderer>();
        }
        initColor = renderer.material.color;

        dataPath = Overlord.saveDirectory + "/enemies";
        System.IO.Directory.CreateDirectory(dataPath);
        // Each instance takes the next counter value, so file names differ within a session;
        // EnemySpawner resets the counter to 0 in its Start.
        dataPath += "/enemy_" + EnemySpawner.enemyNumber.ToString() + ".enemyData";
        EnemySpawner.enemyNumber++;
        SaveManager.Register(Save);
    }

    string dataPath;

    float burnClock;
    [SerializeField] bool allDrops;
    [SerializeField] string[] drops;
    protected void Update()
    {
        if (health <= 0)
        {
            Die();
        }

        // Colours are compared as 4D vectors: within 0.1 of the initial colour it snaps back,
        // otherwise it moves toward it at 3 units per second.
        if (((Vector4)(initColor - renderer.material.color)).magnitude < 0.1f) {
            renderer.material.color = initColor;
        } else {
            renderer.material.color += (Color)((Vector4)(initColor - renderer.material.color)).normalized * 3 * Time.deltaTime;
        }

        if (!Overlord.IsNight())
        {
            burnClock += Time.deltaTime;
            // The clock runs whenever it is not night, but only enemies with DayDeath take 1
            // damage every 2 seconds.
            if (DayDeath && burnClock > 2)
            {
                Damage(1);
                burnClock = 0;
            }
        }
    }

    // Take away health
    public void Damage(float damage)
    {
        health -= damage;
        renderer.material.color = DamageColor;
    }

    public void PlayerDamage(float damage) {
        ScoreManager.AddScore((int)damage);
        Damage(damage);
    }

    public void Die()
    {
        if (Overlord.IsNight() || allDrops)
        {
            Dropstuff();
        }
        SaveManager.Withdraw(Save);
        // This last save holds health at or below zero, which EnemySpawner skips when loading.
        Save();

        Boss b = GetComponent<Boss>();
        if (b != null) {
            // Only objects that also carry a Boss mark their bossNumber as cleared.
            PersistentData.bossesCleared[b.bossNumber] = true;
        }
        Destroy(gameObject);
    }

    private void Dropstuff()
    {
        for (int i = 0; i < drops.Length; i++)
        {
            Overlord.Drop(drops[i], transform.position + new Vector3(Random.Range(-0.1f, 0.1f), i, Random.Range(-0.1f, 0.1f)));
            // Without allDrops, each drop has a one-in-two chance of ending the list, so the first
            // drop always falls if any exist; drops stack 1 unit apart upward.
            if (!allDrops && Random.Range(0f, 1f) < 0.5f)
            {
                break;
            }
        }
    }

    public void Save()
    {
        EnemyData data = new EnemyData()
        {
            health = health,
        };
        Debug.Log(transform.position);
        data.position = transform.position;
        data.type = gameObject.name;
        string json = JsonUtility.ToJson(data);
        File.WriteAllText(dataPath, json);
    }

    public void InitializeHealth(float start)
    {
        health = start;
    }

    public bool CanSeeTarget(Transform eyeballs)
    {
        RaycastHit hit;
        // The ray ignores this enemy's own layer and counts only if the first thing hit is the
        // target itself, so anything between blocks sight.
        if (target != null && Physics.Raycast(eyeballs.position, target.transform.position - eyeballs.position, out hit, Mathf.Infinity, ~(1 << gameObject.layer)) && hit.transform.gameObject == target)
        {
            return true;
        }
        return false;
    }

    public float getHealth() {
        return health;
    }
}
