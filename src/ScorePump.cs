using UnityEngine;

public class ScorePump : MonoBehaviour
{
    /// <summary>
    /// Above 1 it adds floor(sps) once a second; otherwise it adds 1 every 1/sps seconds, so 0.25
    /// gives one point per 4 seconds. A value of 0 makes 1/sps infinite and nothing is added.
    /// </summary>
    [SerializeField] double sps;

    private float delay;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
        if (sps > 1)
        {
            if (delay > 1)
            {
                delay = 0;
                ScoreManager.AddScore((int)sps);
            }
        } else
        {
            if (delay > (1/sps))
            {   
                delay = 0;
                ScoreManager.AddScore(1);
            }
        }
    }
}
