/*
 * Counts roughly every elapsed second of scaled time in the static count, dropping the leftover
 * fraction on each tick.
 */
using UnityEngine;

public class SaveCaptain : MonoBehaviour
{
    public static int count = 0;
    private static double pace = 1, delay;
    void Start()
    {
        count = 0;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
        if (delay > pace)
        {
            delay = 0;
            count ++;
        }
    }
}
