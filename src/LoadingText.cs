/*
 * Hands this object's TMP_Text to Spawner through a static field when it starts.
 */
using UnityEngine;
using TMPro;

public class LoadingText : MonoBehaviour
{
    private TMP_Text text;
    void Start()
    {
        text = GetComponent<TMP_Text>();
        Spawner.loadingText = text;
    }
}
