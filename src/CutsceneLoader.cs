/*
 * Routes to another scene when it starts, using PersistentData.SceneToPlay: 1 loads build index 4,
 * any other nonzero value is loaded as a build index, and 0 loads index 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneLoader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (PersistentData.SceneToPlay == 1)
        {
            // The value is reset to 0 before loading, so a later start with nothing set falls
            // through to index 3.
            PersistentData.SceneToPlay = 0;
            SceneManager.LoadScene(4);
        } else if (PersistentData.SceneToPlay != 0) {
            //another winning scene
            int scene = PersistentData.SceneToPlay;
            PersistentData.SceneToPlay = 0;
            SceneManager.LoadScene(scene);
        } else
        {
            SceneManager.LoadScene(3);
        }
    }

}
