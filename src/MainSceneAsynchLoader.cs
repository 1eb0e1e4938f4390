/*
 * Starts loading the scene at buildIndex asynchronously as soon as this object starts, then yields
 * once per frame until the load reports that it is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainSceneAsynchLoader : MonoBehaviour
{
    [SerializeField] private int buildIndex;
    // Just about to start
    void Start()
    {
        StartCoroutine(LoadScene());
    }

    void Update()
    {
    }

    IEnumerator LoadScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(buildIndex);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }

    }

}
