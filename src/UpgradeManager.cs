/*
 * Tracks how many times each named upgrade was bought, in two parallel lists that share an index.
 * The lists are loaded from upgrades.save on start unless overwrite mode is on or the file is
 * missing, and they are saved through SaveManager. The price doubles with each purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// JSON shape of the save: the name list and the count list, in the same order.
/// </summary>
class UpgradeSave
{
    public List<string> nameSaveData;
    public List<int> countSaveData;
    public UpgradeSave(List<string> n, List<int> c)
    {
        nameSaveData = n;
        countSaveData = c;
    }
}

public class UpgradeManager : MonoBehaviour
{
    static List<string> UpgradesBoughtNames;
    static List<int> UpgradesBoughtCount;
    string savepath;
    public static Player player;
    // Start is called before the first frame update
    void Start()
    {
        // Reads Overlord.saveDirectory, which Overlord and PersistentDatahandler set in Awake.
        savepath = Overlord.saveDirectory + "/upgrades.save";
        if (Overlord.OverwriteMode || !File.Exists(savepath))
        {
            UpgradesBoughtNames = new List<string>();
            UpgradesBoughtCount = new List<int>();
        }
        else
        {
            UpgradeSave data = JsonUtility.FromJson<UpgradeSave>(File.ReadAllText(savepath));
            UpgradesBoughtCount = data.countSaveData;
            UpgradesBoughtNames = data.nameSaveData;
        }
        SaveManager.Register(Save);
    }
    public void Save()
    {
        string data = JsonUtility.ToJson(new UpgradeSave(UpgradesBoughtNames,UpgradesBoughtCount));
        File.WriteAllText(savepath,data);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public static void Purchase(string name)
    {
        if (UpgradesBoughtNames.IndexOf(name) != -1)
        {
            // A "defense" purchase also multiplies the player's health by 1.2, on a repeat buy as
            // well as on the first.
            UpgradesBoughtCount[UpgradesBoughtNames.IndexOf(name)] ++;
            if (name == "defense")
            {
                player.UpgradeHealth(1.2f);
            }
        }
        else
        {
            UpgradesBoughtNames.Add(name);
            UpgradesBoughtCount.Add(1);
            if (name == "defense")
            {
                player.UpgradeHealth(1.2f);
            }
        }
    }
    public static int GetCost(string name)
    {
        if (UpgradesBoughtNames.IndexOf(name) != -1)
        {
            // The price multiplier is 2 to the power of the purchase count: 1 when unbought and 8
            // after three buys, so an upgrade with initialCost 10 then costs 80.
            return (int)Mathf.Pow(2,UpgradesBoughtCount[UpgradesBoughtNames.IndexOf(name)]);
        }
        return 1;
    }
    public static int GetUpgradeAmount(string name)
    {
        int index = UpgradesBoughtNames.IndexOf(name);
        if (index == -1)
        {
            return 0;
        }
        return UpgradesBoughtCount[index];
    }
}
