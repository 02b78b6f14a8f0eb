using UnityEngine;
using TMPro;


public class HealthText : MonoBehaviour
{

    /// <summary>
    /// Set by PlayerIdentifier; the text is left unchanged until that runs.
    /// </summary>
    public static Player player;

    private TMP_Text text;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            text.text = "Health: " + player.GetHealth();
        }
    }
}
