using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class Loader : MonoBehaviour
{
    [SerializeField] private Transform loaderPanel;
    [SerializeField] private Image fillbar;
    [SerializeField] private Text loadingText;

    private void Awake()
    {
        InitLoader();
    }

    public void InitLoader()
    {
        if (loaderPanel != null)
        {
            loaderPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops a load that is still running before the new one starts.
    /// </summary>
    public void Load(int levelIndex)
    {
        StopAllCoroutines();
        StartCoroutine(LoadScene(levelIndex));
    }

    IEnumerator LoadScene(int levelIndex)
    {
        loaderPanel.gameObject.SetActive(true); // Show loader
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(levelIndex); // Start loading the scene
        // if fillbar is not null then update it
        if (fillbar != null)
        {
            float bar = 0;
            while (!asyncOperation.isDone)
            {
                // Update the progress bar
                bar = Mathf.Clamp01(asyncOperation.progress / 0.9f);
                fillbar.fillAmount = bar;
                if (loadingText != null)
                {
                    loadingText.text = (bar * 100f) + "%";
                }

                yield return null; // Wait for the next frame
            }
        }
    }
}
