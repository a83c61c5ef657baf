/*
 * Loads scenes for the whole game: the first instance survives scene changes, and later copies
 * destroy themselves. LoadScene runs an asynchronous load while a canvas shows a progress bar.
 * ReloadScene and MainScene pass the active scene's build index or 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager LevelManagerInstance;





    [SerializeField] GameObject canvas;
    [SerializeField] Image progressBar;


    void Awake()
    {
        if (LevelManagerInstance == null)
        {
            LevelManagerInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }



    public void LoadScene(int sceneIndex)
    {
        StartCoroutine(ProgresCoruten(sceneIndex));
    }

    public void ReloadScene()
    {

        int sceneIndex = SceneManager.GetActiveScene().buildIndex;
        LoadScene(sceneIndex);
    }
    public void MainScene()
    {
        LoadScene(0);
    }
    /// <summary>
    /// Activation is held back, so progress stops at 0.9 and the bar fills only up to that value.
    /// Activation is then allowed, and the canvas hides and the bar empties once the load is done.
    /// </summary>
    IEnumerator ProgresCoruten(int sceneIndex)
    {
        AsyncOperation scen = SceneManager.LoadSceneAsync(sceneIndex);

        scen.allowSceneActivation = false;

        canvas.SetActive(true);

        while (scen.progress < 0.9f)
        {
            progressBar.fillAmount = scen.progress;
            
            yield return null;
        }
        scen.allowSceneActivation = true;
        while (!scen.isDone)
        {
            yield return null;    
        }
        canvas.SetActive(false);
        progressBar.fillAmount = 0;
    }




}
