/*
 * Waits three seconds and then loads the scene at build index 1; Load starts that wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadingController : MonoBehaviour
{
    void Start() { }

    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(1);
    }

    private void Load()
    {
        StartCoroutine(LoadScene());
    }
}
