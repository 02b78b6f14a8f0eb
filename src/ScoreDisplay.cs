/*
 * Shows the total score and the active score as text every frame. newLine chooses whether each
 * number goes on its own line below its label. UpdateHighScores, also called at Start, keeps the
 * higher of the stored and current score for the current world type.
 */
using UnityEngine;
using TMPro;

public class ScoreDisplay : MonoBehaviour
{

    private TMP_Text text;

    public bool newLine;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
        UpdateHighScores();
    }

    // Update is called once per frame
    void Update()
    {
        if (newLine)
        {
            text.text = "Score: \n" + ScoreManager.GetScore() + "\nActive Score: \n" + ScoreManager.GetActiveScore();
        }
        else
        {
            text.text = "Score: " + ScoreManager.GetScore() + "\nActive Score: " + ScoreManager.GetActiveScore();
        }
    }

    public static void UpdateHighScores()
    {
        // High scores are indexed by the integer value of Overlord.type, so each world type keeps
        // its own record.
        int highScore = PersistentData.highScores[(int)Overlord.type];
        int newScore = ScoreManager.GetScore();
        if (newScore > highScore)
        {
            PersistentData.highScores[(int)Overlord.type] = newScore;
        }
    }
}
