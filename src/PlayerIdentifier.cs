using UnityEngine;

/// <summary>
/// Publishes this object and its Player to the static references other scripts read.
/// </summary>
public class PlayerIdentifier : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Enemy.target = this.gameObject;
        HealthText.player = GetComponent<Player>();
        Overlord.player = GetComponent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
