using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class BossBeater : MonoBehaviour
{
    public static TextWriter writer;
    public TextWriter globalWriter;

    static bool waiting;

    public UnityEvent quit;
    // Start is called before the first frame update
    void Start()
    {
        writer = globalWriter;
        waiting = false;
    }

    /// <summary>
    /// Sets the next scene by boss number; numbers other than 1 to 3 leave SceneToPlay unchanged
    /// but still start the wait.
    /// </summary>
    public static void BeatBoss(int num) {
        // Static access through writer means a BossBeater must have run Start in this scene first.
        writer.SetTarget("I'm receiving some new data, come back to the ship quickly");
        switch (num) {
            case 1:
                PersistentData.SceneToPlay = 5;
                break;
            case 2:
                PersistentData.SceneToPlay = 6;
                break;
            case 3:
                PersistentData.SceneToPlay = 7;
                break;
        }
        
        waiting = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Quits three seconds after the writer finishes the message, not three seconds after the
        // boss dies.
        if (waiting && writer.TimeSinceFinished() > 3) {
            quit.Invoke();
        }
    }
}
