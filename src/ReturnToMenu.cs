/*
 * Clears crafting, records the score if it beats the stored high score, then loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToMenu : MonoBehaviour
{
    public static void Return()
    {
        PlayerInventory.ClearCrafting();
        ScoreDisplay.UpdateHighScores();
        SceneManager.LoadScene(0);
    }
}
