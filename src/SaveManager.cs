/*
 * Keeps a static list of save callbacks registered by Overlord, UpgradeManager and
 * PersistentDatahandler, and runs them all on quit or whenever SaveAll is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveManager : MonoBehaviour
{
    public delegate void Save();
    private static List<Save> saveCommands = new List<Save>();
    public static void SaveAll(bool flush)//invokes all Save delegates
    {
        foreach (Save saveCommand in saveCommands)
        {
            saveCommand.Invoke();
        }
        if(flush)
        {
            // Flushing swaps in a new empty list, so each earlier callback must register again to
            // be saved.
            saveCommands = new List<Save>();
        }
    }
    public static void Register(Save saver)//adds a Save delegate
    {
        saveCommands.Add(saver);
    }
    public static void Withdraw(Save saver)
    {
        saveCommands.Remove(saver);
        Debug.Log("removed");
    }
    private void OnApplicationQuit()
    {
        SaveAll(false);
    }
}
