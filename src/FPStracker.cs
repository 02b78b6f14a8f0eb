/*
 * Slightly more than once a second, shows the frame rate of that one frame and the mean of all
 * such one-frame samples so far.
 */
using UnityEngine;
using TMPro;

public class FPStracker : MonoBehaviour
{
    TMP_Text text;
    float totalFPS, timer;
    int cnt;
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1.0f)
        {
            // A frame with deltaTime 0.02 s gives a sample of 50 FPS.
            totalFPS += (1f/Time.deltaTime);
            cnt++;
            text.text = "FPS: " + ((int)(1f/Time.deltaTime)).ToString() + '\n' + " Average FPS: " + ((int)(totalFPS/cnt)).ToString();
            timer = 0;
        }
        
    }
}
