/*
 * Loads build scene 1 asynchronously as soon as the loading screen starts, and fills loadingImg
 * with the load progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Loading : MonoBehaviour
{
    [SerializeField] private UISprite loadingImg;
    void Start()
    {
        LoadLevel(1);
    }
    public void LoadLevel(int scene)
    {
        StartCoroutine(LoadAsyncGame(scene));
    }
    IEnumerator LoadAsyncGame(int scene)
    {
        var operation = SceneManager.LoadSceneAsync(scene);
        operation.allowSceneActivation = false;
        while (!operation.isDone)
        {           
            float progress = operation.progress;
            loadingImg.fillAmount = progress;
            // Unity reports 0.9 while activation is held back, so at that value the bar is filled
            // and the scene is allowed to switch in.
            if (progress == 0.9f)
            {
                loadingImg.fillAmount = 1;
                operation.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
