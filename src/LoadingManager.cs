using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Selnetix.UnityEngine;

/// <summary>
/// Persistent scene loader. isLoading stays true from DoLoad until the new scene is up and the
/// loading screen has faded, so the spawn sequence waits for it.
/// </summary>
public class LoadingManager : SingletonMonoBehavior<LoadingManager>
{
    public static bool isLoading;

    public GameObject loadingScreen;

    void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Waits delay real seconds, loads sceneName (added to the open scenes when additive), then
    /// keeps loading for fadeTime real seconds, and with waitForTap until the screen is tapped.
    /// showLoadingScreen covers the switch with loadingScreen.
    /// </summary>
    public void DoLoad(string sceneName, bool additive, float delay, float fadeTime, bool waitForTap, bool showLoadingScreen)
    {
        isLoading = true;
        StartCoroutine(Load(sceneName, additive, delay, fadeTime, waitForTap, showLoadingScreen));
    }

    IEnumerator Load(string sceneName, bool additive, float delay, float fadeTime, bool waitForTap, bool showLoadingScreen)
    {
        Debug.Log("Loading scene " + sceneName);
        if (loadingScreen != null)
        {
            loadingScreen.SetActive(showLoadingScreen);
        }
        yield return new WaitForSecondsRealtime(delay);

        SceneManager.LoadScene(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        // The new scene is up from the next frame.
        yield return null;
        yield return new WaitForSecondsRealtime(fadeTime);
        while (waitForTap && !Input.GetMouseButtonDown(0))
        {
            yield return null;
        }

        if (loadingScreen != null)
        {
            loadingScreen.SetActive(false);
        }
        isLoading = false;
        Debug.Log("Loaded scene " + sceneName);
    }
}
