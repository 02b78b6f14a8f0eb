using UnityEngine;

/// <summary>
/// Heals the player by 1 every wait seconds while within distance.
/// </summary>
public class Torch : MonoBehaviour
{

    [SerializeField] float wait = 2;

    [SerializeField] float distance = 3;

    private float delay;
    // Start is called before the first frame update
    void Start()
    {
        delay = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;

        if (delay > wait)
        {
            delay = 0f;
            if (Vector3.Distance(transform.position, Overlord.player.transform.position) <= distance)
            {
                Overlord.player.Heal(1);
            }
        }
    }
}
