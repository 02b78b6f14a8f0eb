/*
 * Tracks the player's health and saves or restores the player between sessions. Start loads
 * PlayerData.savedata unless overwrite mode is on, registers Save with SaveManager, and hands this
 * instance to UpgradeManager. When health reaches zero, Update saves everything and loads scene 1.
 * Falling below minY sets health to -1, which leads into that same path on the next frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{

    [SerializeField] int health;

    private int maxHealth;
    public static string dataPath;

    private PlayerData data;

    [SerializeField] int minY;

    [SerializeField] HitEffect hitEffect;

    private bool newGame;

    public int saveCount {get;set;}
    // Start is called before the first frame update
    void Start()
    {
        dataPath = Overlord.saveDirectory + "/PlayerData.savedata";
        // The inspector health is taken as the maximum before Load runs, and Load may replace both
        // values with saved ones.
        maxHealth = health;
        Load();
        SaveManager.Register(new SaveManager.Save(Save));
        UpgradeManager.player = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (health <= 0)
        {
            SaveManager.SaveAll(true);
            SceneManager.LoadScene(1);
        }

        if (transform.position.y < minY)
        {
            // The next frame's health check then handles this as death.
            health = -1;
        }
    }


    public void Damage(int damage)
    {
        health -= damage;
        hitEffect.Hit();
    }

    public void UpgradeHealth(float amount)
    {
        // Both values are truncated after scaling, so 7 health with an amount of 1.5 becomes 10.
        health = (int) (health * amount);
        maxHealth = (int)(maxHealth * amount);
    }

    public void Heal(int amount)
    {
        health += amount;

        // Healing is capped at maxHealth, so 9 health plus 3 with a maximum of 10 gives 10.
        if (health > maxHealth)
        {
            health = maxHealth;
        }
    }

    public int GetHealth()
    {
        return health;
    }


    public void Save()
    {
        data.position = transform.position;
        data.health = health;
        data.maxHealth = maxHealth;
        // The game clock is saved with the player and given back through Overlord.SetRawTime in
        // Load.
        data.time = Overlord.GetRawTimeVector();
        string json = JsonUtility.ToJson(data);

        System.IO.File.WriteAllText(dataPath, json);

        Debug.Log("save time");

        

    }

    private void Load()
    {

        if (System.IO.File.Exists(dataPath) && !Overlord.OverwriteMode)
        {
            string json = System.IO.File.ReadAllText(dataPath);
            PlayerData other = JsonUtility.FromJson<PlayerData>(json);
            // The CharacterController is turned off during the move, because an enabled controller
            // can override a direct position change.
            GetComponent<CharacterController>().enabled = false;
            transform.position = other.position;
            GetComponent<CharacterController>().enabled = true;
            health = other.health;
            maxHealth = other.maxHealth;
            Overlord.SetRawTime(other.time);
            // The loaded object is kept so that later saves write into it.
            data = other;
            newGame = false;
        } else
        {
            data = new PlayerData();
            // Marks the game as new so that InitializePlayerPosition will drop the player onto the
            // ground.
            newGame = true;
        }
        
    }

    public void InitializePlayerPosition()
    {

        if (newGame)
        {
            RaycastHit hit;
            // Casts straight down from the current position and places the player 0.45 units above
            // the first hit. Nothing moves if the ray hits nothing.
            if (Physics.Raycast(transform.position, Vector3.up * -1, out hit))
            {
                Debug.Log(hit.point);
                transform.position = hit.point + new Vector3(0f, 0.45f, 0f);
            }else
            {
                Debug.Log("no spawn point found");
            }
        }
    }
}
