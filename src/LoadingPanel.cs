/*
 * A loading screen that hides the other canvases and pauses the game when it starts; Begin shows
 * them again, resumes play and hides the panel.
 */
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
    [SerializeField] private GameObject[] rivalCanvases;
    // Start is called before the first frame update
    void Start()
    {
        foreach (var item in rivalCanvases)
        {
            item.SetActive(false);
        }
        Overlord.Pause();
    }
    public void Begin()
    {
        foreach (var item in rivalCanvases)
        {
            item.SetActive(true);
        }
        Overlord.Resume();
        gameObject.SetActive(false);
    }
}
