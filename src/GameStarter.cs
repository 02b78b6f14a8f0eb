/*
 * Menu button handlers for starting the game. Continuing clears Overlord.OverwriteMode. Resetting
 * sets it and also copies the chosen world type into Overlord, and both load the same configured
 * scene. At start the continue button is hidden when the saved player data has health of zero or
 * less.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class GameStarter : MonoBehaviour
{

    [SerializeField] int sceneIndex;

    [SerializeField] GameObject continueButton;

    [SerializeField] Overlord.WorldType type;

    public void LoadLoadingScene()
    {
        Overlord.OverwriteMode = false;
        SceneManager.LoadScene(sceneIndex);
    }

    public void LoadLoadingSceneAndReset()
    {
        // Loaders in the game scene check OverwriteMode and skip their existing save files.
        Overlord.OverwriteMode = true;
        Overlord.type = type;
        SceneManager.LoadScene(sceneIndex);
    }
    public void LoadRegularScene(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
    }
    
    private void Start()
    {
        // Reads the player save under Application.persistentDataPath only when a continue button
        // is assigned.
        if (continueButton != null && File.Exists(Application.persistentDataPath + "/PlayerData.savedata"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/PlayerData.savedata");
            PlayerData other = JsonUtility.FromJson<PlayerData>(json);
            if (other.health <= 0)
            {
                continueButton.SetActive(false);
            }
        }

        

    }
}
