using UnityEngine;
using TMPro;

public class NewGameManager : MonoBehaviour
{
    public GameObject[] newGameButtons;
    public TMP_Text[] highScoreTexts;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < newGameButtons.Length; i++)
        {
            // The first level is always open; level i opens once bossesCleared[i] is set.
            if (PersistentData.bossesCleared[i] || i == 0)
            {
                newGameButtons[i].SetActive(true);
            }
            else
            {
                newGameButtons[i].SetActive(false);
            }
            // highScores must hold at least as many entries as there are buttons.
            highScoreTexts[i].text = "High Score:\n" + PersistentData.highScores[i];
        }
    }
}
