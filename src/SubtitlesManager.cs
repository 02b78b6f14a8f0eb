/*
 * TextWriter types a message into the static TextWriter.text one character at a time, and
 * TextReader copies that string into its TMP_Text every frame.
 */
using UnityEngine;
using TMPro;

public class TextReader : MonoBehaviour
{
    private TMP_Text text;
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        text.text = TextWriter.text;
    }
}

public class TextWriter : MonoBehaviour
{
    public static string text;
    private string targetText;
    private float charTime = 0.05f; //seconds
    private float delay;
    private int index;
    private float timeSinceFinished;
    void Start()
    {
        text = "";
        targetText = "";
        // Infinity makes the writer count as long finished before any message is set.
        timeSinceFinished = Mathf.Infinity;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
        // At most one character is added per frame once 0.05 s has passed, so a 20-character
        // message takes at least about 1 s.
        if (delay > charTime && index < targetText.Length)
        {
            text += targetText[index];
            index++;
            delay = 0;
        }
        if (IsFinishedWriting())
        {
            timeSinceFinished += Time.deltaTime;
        }
    }
    public void SetTarget(string message)
    {
        text = "";
        targetText = message; 
        index=0;
        delay = 0;
        timeSinceFinished = 0;
    }
    public bool IsFinishedWriting()
    {
        return targetText==text;
    }
    public float TimeSinceFinished()
    {
        return timeSinceFinished;
    }
}
