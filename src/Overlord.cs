using UnityEngine;
using System.IO;
using System;

/// <summary>
/// Serializable snapshot of the day length, difficulty, world type and night count.
/// </summary>
[System.Serializable] class GameInformation
{
    public float secondsPerDay;
    public float secondsPerNight;
    public float minSecondsPerDay;
    public int difficulty;
    public int nightCount;
    public Overlord.WorldType type;

    public GameInformation(Overlord o)
    {
        secondsPerDay = o.secondsPerDay;
        secondsPerNight = o.secondsPerNight;
        minSecondsPerDay = o.minSecondsPerDay;
        difficulty = Overlord.difficulty;
        type = Overlord.type;
        nightCount = Overlord.nightCount;
    }
}

/// <summary>
/// Useful system wide utilities including Day/Night control and saving drops.
/// as per the style, this is built around singleton pattern, so access everything via Overlord.instance
/// </summary>
public class Overlord : MonoBehaviour
{
    [Header("Day/Night Cycle")]
    public float secondsPerDay;
    public float secondsPerNight;
    public float minSecondsPerDay;

    public Light sun;
    bool isNight;
    public static Overlord instance;
    [SerializeField] public GameObject dropPrefab;
    string DropSavePath, infoSavePath;
    public DropData dropData;
    public static string saveDirectory;
    public static Player player;
    public static bool paused = false;
    public static bool inInventory = false;
    public static bool OverwriteMode = false;
    [Header("Other")]
    public static int difficulty = -1;
    public static int nightCount = 0;
    bool wasNight;
    public static WorldType type;
    public int saveCount {get; set;}
    // Start is called before the first frame update
    void Awake()
    {
        saveDirectory = Application.persistentDataPath;
        difficulty = -1;
        Debug.Log("initialized directory");
        instance = this;
        // Both files sit in the persistent data directory and hold JsonUtility JSON, whatever
        // their extensions.
        DropSavePath = saveDirectory+"/drops.randomFileExtension";
        infoSavePath = saveDirectory + "/gameInfo.potato";
        nightCount = 0;
        ReadDrops();
        ReadInfo();
        saveCount = 0;
        SaveManager.Register(Save);
    }
    /// <summary>
    /// Pause(false) keeps time running but still turns off look and movement.
    /// </summary>
    public static void Pause(bool freeze=true)
    {
        Time.timeScale = freeze ? 0 : 1;
        MouseLook.active = false;
        FirstPersonMovement.active = false;
        paused = freeze;
        inInventory = true;
    }
    public static void Resume()
    {
        Time.timeScale = 1;
        MouseLook.active = true;
        FirstPersonMovement.active = true;
        paused = false;
        inInventory = false;
    }


    // Update is called once per frame
    void Update()
    {
        if (!paused)
        {
            // Euler x above 180 counts as night; night and day rotate at different rates, so each
            // half lasts its own length.
            if (sun.transform.rotation.eulerAngles.x > 180f)
            {
                //night!
                sun.transform.Rotate((360f/secondsPerNight)*Time.deltaTime,0,0);
                isNight = true;
                if (sun.intensity > 0)
                {
                    // Intensity fades by one unit per second toward 0 at night and rises toward 2
                    // by day.
                    sun.intensity-=Time.deltaTime;
                }
            }
            else
            {
                sun.transform.Rotate((360f/secondsPerDay)*Time.deltaTime,0,0);
                isNight = false;
                if (sun.intensity < 2)
                {
                    sun.intensity+=Time.deltaTime;
                }
            }
        }
        // Night start fires once on the first night frame, because wasNight is compared to the
        // frame before.
        if (isNight && !wasNight)
        {
            OnNightStart();
        }
        wasNight = isNight;
        
    }
    /// <returns>if it is night</returns>
    public static bool IsNight(){return instance.isNight;}
    /// <returns>angle of the skybox rotation in x axis</returns>
    public static float GetRawTime(){return instance.sun.transform.rotation.eulerAngles.x;}
    /// <returns>the full Skybox rotation</returns>
    public static Vector3 GetRawTimeVector(){return instance.sun.transform.rotation.eulerAngles;}
    /// <summary>
    /// Set the rotation fo the skybox, and day or night with it, so a loaded night is not started again
    /// </summary>
    /// <param name="timeTo">the full rotation the sunlight should move to</param>
    public static void SetRawTime(Vector3 timeTo){instance.sun.transform.rotation=Quaternion.Euler(timeTo);instance.isNight=instance.wasNight=GetRawTime()>180f;}
    /// <summary>
    /// spawns a ball of an item
    /// </summary>
    /// <param name="item">the item to drop</param>
    /// <param name="position">the world position to spawn the ball</param>
    public static void Drop(string item, Vector3 position)
    {
        // The drop's ID is its index in the drop lists, so items and positions must grow together.
        GameObject _drop = Instantiate(instance.dropPrefab,position,Quaternion.identity);
        DroppedItem drop = _drop.GetComponent<DroppedItem>();
        drop.item = item;
        drop.ID = instance.dropData.nextID;
        instance.dropData.nextID++;
        instance.dropData.items.Add(item);
        instance.dropData.positions.Add(position);
        // Saves at once so a new drop survives a crash.
        instance.Save();
    }
    /// <summary>
    /// mark an item as destroyed so it isnt respawned
    /// </summary>
    /// <param name="ID">the ID of the item to destroy</param>
    public static void DeleteDrop(int ID)
    {
        // Entries are marked, not removed, so later IDs keep lining up with list indexes.
        instance.dropData.items[ID] = "deleted";
    }
    /// <summary>
    /// save drops to disk
    /// </summary>
    public void Save()
    {
        string data = JsonUtility.ToJson(dropData);
        File.WriteAllText(DropSavePath,data);
        data = JsonUtility.ToJson(new GameInformation(this));
        File.WriteAllText(infoSavePath,data);
    }
    /// <summary>
    /// if exist, read drops from disk
    /// </summary>
    void ReadDrops()
    {
        // Only live entries respawn, keeping their index as ID.
        if (File.Exists(DropSavePath) && !OverwriteMode)
        {
            string json = File.ReadAllText(DropSavePath);
            dropData = JsonUtility.FromJson<DropData>(json);
            for (int i = 0; i < dropData.items.Count; i++)
            {
                if (dropData.items[i] != "deleted")
                {
                    GameObject _drop = Instantiate(dropPrefab,dropData.positions[i],Quaternion.identity);
                    DroppedItem drop = _drop.GetComponent<DroppedItem>();
                    drop.item = dropData.items[i];
                    drop.ID = i;
                }
            }
        }
        else
        {
            dropData = new DropData();
        }
    }
    void ReadInfo()
    {
        // Without an info file the inspector values of the day cycle stay as they are.
        if (File.Exists(infoSavePath) && !OverwriteMode)
        {
            string json = File.ReadAllText(infoSavePath);
            GameInformation info = JsonUtility.FromJson<GameInformation>(json);
            secondsPerDay = info.secondsPerDay;
            secondsPerNight = info.secondsPerNight;
            minSecondsPerDay = info.minSecondsPerDay;
            difficulty = info.difficulty;
            type = info.type;
            nightCount = info.nightCount;
        }
    }
    void OnNightStart()
    {
        // Each night shifts 30 s from day to night while day stays at or above the minimum, e.g.
        // 300/100 becomes 270/130.
        if (secondsPerDay - 30 >= minSecondsPerDay)
        {
            secondsPerDay -= 30;
            secondsPerNight += 30;
        }
        difficulty ++;
        nightCount ++;
    }
    public enum WorldType
    {
        Countryside,
        Mountain,
        Desert
    }
}
public class PersistentData
{
    public static bool[] bossesCleared;
    public static int[] highScores;
    public static int SceneToPlay;
    public static int tutorialStep;
    public static persistentDataStruct getSaveData()
    {
        return new persistentDataStruct{
            bossesCleared=PersistentData.bossesCleared,
            highScores=PersistentData.highScores,
            sceneToPlay=PersistentData.SceneToPlay,
            tutorialStep=PersistentData.tutorialStep
        };
    }
    public static void Init(persistentDataStruct s)
    {
        bossesCleared=s.bossesCleared;
        highScores=s.highScores;
        SceneToPlay=s.sceneToPlay;   
        tutorialStep=s.tutorialStep; 
    }
    public static void Init(int numLevels)
    {
        // bossesCleared holds one more entry than highScores.
        bossesCleared = new bool[numLevels+1];
        highScores = new int[numLevels];
        SceneToPlay = 1;
        tutorialStep = 1;
    }
}
