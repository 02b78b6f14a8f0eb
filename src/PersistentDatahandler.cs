using UnityEngine;
using System.IO;

//handles all interactions with persistent data, i.e. data that is kept between playthroughs
public class PersistentDatahandler : MonoBehaviour
{
    private string pDataPath;
    private void Awake()
    {
        // Sets the save directory here too so it is ready before this Awake reads the file.
        Overlord.saveDirectory = Application.persistentDataPath;
        pDataPath = Overlord.saveDirectory + "/pData.save"; 
        SaveManager.Register(SavePersistentData);
        ReadPersistentData();
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void ReadPersistentData()//sets the values of the persistent save
    {
        if (!File.Exists(pDataPath))
        {
            // With no save file, three levels get defaults; bossesCleared gets one extra slot.
            PersistentData.Init(3);//fills arrays with default values
        }
        else
        {
            string json = File.ReadAllText(pDataPath);
            // The file is JSON from JsonUtility; its arrays replace the statics as read.
            persistentDataStruct s = JsonUtility.FromJson<persistentDataStruct>(json);//create a struct and dejsonify it
            PersistentData.Init(s);
        }
    }
    void SavePersistentData()
    {
        persistentDataStruct s = PersistentData.getSaveData();//create a struct
        string json = JsonUtility.ToJson(s);//convert struct to json
        File.WriteAllText(pDataPath,json);//write to file
    }
    public void OnDestroy()
    {
        // Saves on destroy as well as through SaveManager, so data is written when the scene
        // unloads.
        SavePersistentData();
    }
}
