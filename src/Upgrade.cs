/*
 * One shop upgrade entry. Buy spends score and records a purchase only when the active score
 * covers the cost, which is UpgradeManager's price multiplier times initialCost.
 */
using UnityEngine;
using TMPro;

public class Upgrade : MonoBehaviour
{
    [SerializeField] private TMP_Text costText;
    [SerializeField] private TMP_Text purchasedText;

    private int cost;
    public string name;
    public int initialCost;
    // Start is called before the first frame update
    void Start()
    {
        cost = UpgradeManager.GetCost(name) * initialCost;
    }
    
    public void Buy()
    {
        if (ScoreManager.GetActiveScore() >= cost)
        {
            ScoreManager.SpendScore(cost);
            UpgradeManager.Purchase(name);
        }
    }
    public void Update()
    {
        // The text shows the cost from the previous frame (or from Start), because cost is updated
        // only after this line.
        costText.text = cost.ToString();
        cost = UpgradeManager.GetCost(name)*initialCost;
        purchasedText.text = UpgradeManager.GetUpgradeAmount(name).ToString();
    }
}
