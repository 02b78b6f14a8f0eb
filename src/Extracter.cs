/*
 * Produces the equipped item over time for a machine placed in the world. Start builds a file key
 * from the integer coordinates and loads saved state unless Overlord.OverwriteMode is set. It then
 * shows a small copy of the chosen block and registers Save with SaveManager. While an item is
 * set, each frame adds to a timer; when the timer passes spawnTime the item drops and one point of
 * score is added, and an indicator bar grows with the timer. OnDisable withdraws Save and deletes
 * this position's file if no save ran since Start.
 */
using UnityEngine;

/**
 * Allows the player to stop mining to create a stream of resource which the player can use
 */
public class Extracter : MonoBehaviour
{
    private GameObject generating;
    public string itemGenerating;

    /// <summary>
    /// Seconds gathered toward the next drop. It is reset on each drop and is stored in the save
    /// file.
    /// </summary>
    public float delay;

    /// <summary>
    /// Seconds between drops. SetItem sets it to ten times the block's value, so a value of 3 gives
    /// 30 seconds.
    /// </summary>
    public float spawnTime;

    [SerializeField] GameObject indicator;

    private Vector3 indicatorPosition;

    private float indicatorY;

    private string keyCode;
    private string dataPath;

    private ExtracterData data;

    [SerializeField] GameObject dispLoc;

    private GameObject dispMesh;

    /// <summary>
    /// Save sets this to true. While it is still false, OnDisable removes the file on disk.
    /// </summary>
    private bool savedAlready;
    // Start is called before the first frame update
    void Start()
    {
        data = new ExtracterData();
        delay = 0f;
        itemGenerating = "empty";

        // The bar's starting position and full height are taken once here, so Update can rebuild
        // the bar from them each frame.
        indicatorPosition = indicator.transform.position;
        indicatorY = indicator.transform.localScale.y;

        // Coordinates are joined with separators, so positions such as (1,23,4) and (12,3,4)
        // keep keys and files of their own.
        keyCode = "EXTR_" + ((int)transform.position.x) + "_" + ((int)transform.position.y) + "_" + ((int)transform.position.z);
        System.IO.Directory.CreateDirectory(Overlord.saveDirectory + "/Extracters");
        // Load runs before UpdateDisp so the display shows the item that was loaded.
        Load();
        UpdateDisp();
        SaveManager.Register(new SaveManager.Save(Save));
        savedAlready = false;
        
    }

    // Update is called once per frame
    void Update()
    {
        if (itemGenerating != "empty")
        {
            delay += Time.deltaTime;
            // Uses a strict comparison, so a drop happens on the first frame after spawnTime has
            // passed.
            if (delay > spawnTime)
            {
                delay = 0f;
                Overlord.Drop(itemGenerating, transform.position + new Vector3(0f, 1f, 0f));
                ScoreManager.AddScore(1);
            }

            // Height follows progress: when delay is half of spawnTime, the bar is half of
            // indicatorY tall.
            indicator.transform.localScale = new Vector3(indicator.transform.localScale.x, indicatorY * (delay / spawnTime), indicator.transform.localScale.z);
            // The center moves by half of the missing height along the bar's up axis. At half
            // progress the offset is -indicatorY/4, so the lower end stays where the full bar's
            // lower end was.
            indicator.transform.position = indicatorPosition + indicator.transform.up * (-indicatorY/2 + indicator.transform.localScale.y / 2);
        }
    }

    public void SetItem()
    {
        itemGenerating = Miner.GetEquippedItemName();
        generating = Miner.GetBlock(itemGenerating);
        // Reads the value from the block prefab's BlockDetails, so the item's block must have one
        // in its children.
        spawnTime = generating.GetComponentInChildren<BlockDetails>().value * 10;
        UpdateDisp();
    }

    private void Load()
    {
        dataPath = Overlord.saveDirectory + "/Extracters/" + keyCode;
        // In overwrite mode the file is ignored, and the fields keep the empty values from Start.
        if (System.IO.File.Exists(dataPath) && !Overlord.OverwriteMode)
        {
            string json = System.IO.File.ReadAllText(dataPath);
            data = JsonUtility.FromJson<ExtracterData>(json);
            itemGenerating = data.itemGenerating;
            delay = data.delay;
            spawnTime = data.spawnTime;
        }
    }

    private void Save()
    {
        data.itemGenerating = itemGenerating;
        data.delay = delay;
        data.spawnTime = spawnTime;
        string json = JsonUtility.ToJson(data);
        System.IO.File.WriteAllText(dataPath, json);
        savedAlready = true;
    }

    private void UpdateDisp()
    {
        
        GameObject type = Miner.GetBlock(itemGenerating);
        // If no block matches the current name, the current display is left unchanged.
        if (type == null)
        {
            return;
        }

        GameObject mesh = type.GetComponentInChildren<MeshUnifier>().meshRoot;
        Destroy(dispMesh);
        dispMesh = Instantiate(mesh, dispLoc.transform.position, Quaternion.identity);
        // The copy is shown at one fifth of the prefab's scale, under dispLoc.
        dispMesh.transform.localScale /= 5;
        dispMesh.transform.SetParent(dispLoc.transform);
    }

    private void OnDisable()
    {
        SaveManager.Withdraw(new SaveManager.Save(Save));
        // Deleting the file when no Save has run for this instance means the next Load at this key
        // finds nothing.
        if (System.IO.File.Exists(dataPath) && !savedAlready)
        {
            System.IO.File.Delete(dataPath);
        }
    }

}
