using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the target scene in the background and waits until it finishes.
/// </summary>
public class MainSceneAsynchLoader : MonoBehaviour
{
    [SerializeField] int buildIndex;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadScene());
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    IEnumerator LoadScene()
    {

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(buildIndex);


        // Yields once per frame so this scene keeps updating while the load runs.
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }

}
