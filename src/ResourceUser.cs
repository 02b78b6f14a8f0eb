using System.Collections.Generic;
using UnityEngine;

/**
 * Allows the player to add resources to this object in order to gain access to certain tools or machines
 */
public class ResourceUser : MonoBehaviour
{
    /// <summary>
    /// Consumes accepted items one at a time, every useRate seconds. The listed scripts and objects
    /// are enabled only while at least one item is stored.
    /// </summary>
    [SerializeField] List<string> accepted;

    [SerializeField] MonoBehaviour[] toDo;

    [SerializeField] GameObject[] indicators;

    [SerializeField] GameObject[] show;

    int maxItems;

    private List<string> stored;

    //how long between uses? 
    [SerializeField] float useRate;

    private float delay;

    private string savePath;
    private string keyCode;

    private bool savedAlready;
    // Start is called before the first frame update
    void Start()
    {
        savePath = Overlord.saveDirectory + "/ResourceUsers";
        // The key joins integer coordinates with separators, so each position has a file name of
        // its own.
        keyCode = "RES_USE" + ((int)transform.position.x) + "_" + ((int)transform.position.y) + "_" + ((int)transform.position.z);
        System.IO.Directory.CreateDirectory(savePath);
        savePath = savePath + "/" + keyCode;
        Load();
        // Capacity equals the number of indicator objects.
        maxItems = indicators.Length;
        Refresh();
        SaveManager.Register(new SaveManager.Save(Save));
        savedAlready = false;

    }

    // Update is called once per frame
    void Update()
    {
        if (stored.Count > 0)
        {
            delay += Time.deltaTime;
            // The countdown runs only while items are stored; delay keeps its value when the list
            // empties.
            if (delay > useRate)
            {
                delay = 0f;
                stored.RemoveAt(0);
                Refresh();
            }
        }
    }

    public void AddTo()
    {
        string item = Miner.GetEquippedItemName();
        // Items that are not accepted, or any item once the store is full, are ignored, and
        // nothing leaves the inventory.
        if (accepted.Contains(item) && stored.Count < maxItems)
        {
            stored.Add(item);
            PlayerInventory.StaticRemoveItem(item);
            Refresh();
        }
    }

    //refreshes the display.
    private void Refresh()
    {

        //do the indicators
        for(int i = 0; i < indicators.Length; i++)
        {
            // The first stored.Count indicators are lit, in order.
            if (i < stored.Count)
            {
                indicators[i].SetActive(true);
            }
            else
            {
                indicators[i].SetActive(false);
            }
        }

        //do the objects slotted for enabling
        foreach(GameObject thing in show)
        {
            thing.SetActive(stored.Count > 0);
        }

        foreach(MonoBehaviour script in toDo)
        {
            script.enabled = stored.Count > 0;
        }

    }


    private void Save()
    {
        string json = JsonUtility.ToJson(new ResourceUserData() { stored = this.stored, delay = this.delay});
        System.IO.File.WriteAllText(savePath, json);
        savedAlready = true;
    }

    /// <summary>
    /// Unlike Extracter, this load ignores OverwriteMode.
    /// </summary>
    private void Load()
    {
        if (System.IO.File.Exists(savePath)) {
            string json = System.IO.File.ReadAllText(savePath);
            ResourceUserData data = JsonUtility.FromJson<ResourceUserData>(json);
            delay = data.delay;
            stored = data.stored;
        }
        else
        {
            delay = 0f;
            stored = new List<string>();
        }
    }

    /// <summary>
    /// A disable without a save this session deletes the file, so a removed user does not reload.
    /// </summary>
    private void OnDisable()
    {
        SaveManager.Withdraw(new SaveManager.Save(Save));
        if (System.IO.File.Exists(savePath) && !savedAlready)
        {
            System.IO.File.Delete(savePath);
        }
    }
}

[System.Serializable]
class ResourceUserData
{
    public List<string> stored;
    public float delay;
}
