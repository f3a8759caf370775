/*
 * Reloads the active scene when Escape is pressed twice within 0.3 seconds of real time. The first
 * press clears firstTap and starts a coroutine that sets it back after the delay. A second press
 * while it is still clear reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadSceneController : MonoBehaviour
{
    bool firstTap = true;


    void Start()
    {
        
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
                Debug.Log("Tapped Escape " + firstTap);
                if (firstTap)
                {
                    firstTap = false;
                    StartCoroutine("ResetTap");
                    return;
                }
                
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }


    IEnumerator ResetTap()
    {
        Debug.Log("waiting for some time");
        // Real time ignores Time.timeScale, so the window stays 0.3 s even while the game is
        // paused.
        yield return new WaitForSecondsRealtime(0.3f);
        Debug.Log("reset first tap");
        firstTap = true;
    }
}
