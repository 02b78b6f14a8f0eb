using UnityEngine;


/// <summary>
/// JSON shape of the score file.
/// </summary>
internal class ScoreSave
{
    public int totalScore;
    public int activeScore;

    public ScoreSave(int total, int active)
    {
        totalScore = total;
        activeScore = active;
    }
}
/// <summary>
/// Keeps the total score, which only grows, and the active score, which is spent on upgrades. Both
/// are static, so they outlive scene changes until Start resets or reloads them.
/// </summary>
public class ScoreManager : MonoBehaviour
{

    private static int totalScore;

    private static int activeScore;

    

    private static string savePath;
    // Start is called before the first frame update
    void Start()
    {
        savePath = Overlord.saveDirectory + "/score_data";
        // In overwrite mode, or with no file, both scores restart at zero.
        if (!Overlord.OverwriteMode && System.IO.File.Exists(savePath))
        {
            string json = System.IO.File.ReadAllText(savePath);
            ScoreSave data = JsonUtility.FromJson<ScoreSave>(json);
            totalScore = data.totalScore;
            activeScore = data.activeScore;
        }
        else 
        {   
            totalScore = 0;
            activeScore = 0;
        }
        SaveManager.Register(new SaveManager.Save(Save));
    }

    // Update is called once per frame
    void Update()
    {

    }


    /**
     * Increases the total score and the active score by the given number
     */
    public static void AddScore(int number)
    {
        totalScore += number;
        activeScore += number;
    }

    /**
     * Returns the score value as a whole number
     */
    public static int GetScore()
    {
        return totalScore;
    }

    public static int GetActiveScore()
    {
        return activeScore;
    }

    //Reduces the active score by the given amount
    public static void SpendScore(int amount)
    {
        // Makes no balance check, so callers must ensure the amount is affordable or activeScore
        // goes negative.
        activeScore -= amount;
    }


    private static void Save()
    {
        string json = JsonUtility.ToJson(new ScoreSave(totalScore, activeScore));
        System.IO.File.WriteAllText(savePath, json);
    }

}
