/*
 * Keeps one scene-persistent controller that changes scenes by loading them asynchronously,
 * optionally fading a full-screen image in before activation and out again afterwards. Listeners
 * get load progress, a notice just before activation and, once Unity reports the load, the new
 * scene's index and name. OnLevelWasLoaded records the previous index so GoToPreviousScene can
 * return to it. GoToNextScene and GoOneSceneBack step through build order from the current index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class all_SceneController : MonoBehaviour
{
    public delegate void onSceneChanged(int levelIndex);
    public static event onSceneChanged OnSceneChanged; // Event

    public delegate void onSceneChangedName(string levelName);
    public static event onSceneChangedName OnSceneChangedName; // Event

    public delegate void onSceneWillChange();
    public static event onSceneWillChange OnSceneWillChange; // Event

    public delegate void onLevelLoadProgressChanged(float progress);
    public static event onLevelLoadProgressChanged OnLevelLoadProgressChanged; // Event

    public static all_SceneController Scenecontroller { get; private set; } // Property

    public bool DebugLevelName = false;
    public Image sceneFadingImageObject;
    public float timeTillChangeScene = 1.0f;
    public bool skipFading = true;

    GameObject canvas;
    int lastSceneIndex = -1;
    int currentSceneIndex = 0;

    /// <summary>
    /// A duplicate is destroyed but execution continues, so the debug log at the end also runs for
    /// it.
    /// </summary>
    void Awake()
    {
        if (Scenecontroller != null && Scenecontroller != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Scenecontroller = this;
            // The first child must be the canvas holding the fade image; it stays hidden until a
            // fade starts.
            canvas = transform.GetChild(0).gameObject;

            canvas.SetActive(false);
            // The true argument makes this fade use unscaled time.
            sceneFadingImageObject.CrossFadeAlpha(0, 0.1f, true);

            currentSceneIndex = Application.loadedLevel;

            DontDestroyOnLoad(gameObject);
        }

        if(DebugLevelName)
            Debug.Log(Application.loadedLevelName + " (Index: " + Application.loadedLevel + ") was loaded.");
    }

    //PUBLIC FUNCTIONS
    public void ChangeToScene(int levelIndex)
    {
        StartCoroutine(LoadLevelAsync(levelIndex));
    }

    public void ChangeToScene(string levelName)
    {
        StartCoroutine(LoadLevelAsync(levelName));
    }

    public void GoToNextScene()
    {
        // Relies on build order, so from index 2 this loads index 3.
        StartCoroutine(LoadLevelAsync(currentSceneIndex + 1));
    }

    public void GoOneSceneBack()
    {
        StartCoroutine(LoadLevelAsync(currentSceneIndex - 1));
    }

    public void GoToPreviousScene()
    {
        // lastSceneIndex stays -1 until OnLevelWasLoaded has run once.
        if (lastSceneIndex != -1)
            StartCoroutine(LoadLevelAsync(lastSceneIndex));
        else
            Debug.LogWarning("There is no previous scene available! (-1)");
    }

    public string GetLevelName()
    {
        return Application.loadedLevelName;
    }

    public int GetLevelIndex()
    {
        return Application.loadedLevel;
    }

    //PRIVATE FUNCTIONS
    IEnumerator ChangeScene(int levelIndex)
    {
        if (!skipFading)
        {
            canvas.SetActive(true);

            // Snaps the image to transparent and then fades it to opaque over timeTillChangeScene;
            // the wait of the same length lets the screen become covered before loading goes on.
            sceneFadingImageObject.CrossFadeAlpha(0, 0.00f, false);
            sceneFadingImageObject.CrossFadeAlpha(1, timeTillChangeScene, false);
            yield return new WaitForSeconds(timeTillChangeScene);
        }

        if (OnSceneWillChange != null)
        {
            OnSceneWillChange.Invoke();
        }
        
        SceneManager.LoadScene(levelIndex);
        StartCoroutine(LoadLevelAsync(levelIndex));
    }

    IEnumerator ChangeScene(string levelName)
    {
        if (!skipFading)
        {
            canvas.SetActive(true);

            sceneFadingImageObject.CrossFadeAlpha(0, 0.00f, false);
            sceneFadingImageObject.CrossFadeAlpha(1, timeTillChangeScene, false);
            yield return new WaitForSeconds(timeTillChangeScene);
        }

        if (OnSceneWillChange != null)
        {
            OnSceneWillChange.Invoke();    
        }

        SceneManager.LoadScene(levelName);
        StartCoroutine(LoadLevelAsync(levelName));
    }

    IEnumerator LoadLevelAsync(int levelIndex)
    {
        // IsRunning and DoneRunning bracket only the loading wait, not the fade that follows it.
        all_ConnectionController.Connectioncontroller.IsRunning();

        AsyncOperation async = Application.LoadLevelAsync(levelIndex);
        // While activation is held back, Unity stops progress at 0.9, which is why the loop ends
        // at that value and not at 1.
        async.allowSceneActivation = false;

        while (async.progress < 0.9f)
        {
            if (OnLevelLoadProgressChanged != null)
            {
                // Listeners only see values below 0.9, one per frame.
                OnLevelLoadProgressChanged.Invoke(async.progress);
            }

            yield return null;
        }

        all_ConnectionController.Connectioncontroller.DoneRunning();

        if (!skipFading)
        {
            canvas.SetActive(true);

            sceneFadingImageObject.CrossFadeAlpha(0, 0.00f, false);
            sceneFadingImageObject.CrossFadeAlpha(1, timeTillChangeScene, false);
            yield return new WaitForSeconds(timeTillChangeScene);
        }

        if (OnSceneWillChange != null)
        {
            OnSceneWillChange.Invoke();
        }

        // Lets the loaded scene become active, after which Unity calls OnLevelWasLoaded.
        async.allowSceneActivation = true;
    }

    IEnumerator LoadLevelAsync(string levelName)
    {
        all_ConnectionController.Connectioncontroller.IsRunning();

        AsyncOperation async = Application.LoadLevelAsync(levelName);
        async.allowSceneActivation = false;

        while (async.progress < 0.9f)
        {
            if (OnLevelLoadProgressChanged != null)
            {
                OnLevelLoadProgressChanged.Invoke(async.progress);
            }

            yield return null;
        }

        all_ConnectionController.Connectioncontroller.DoneRunning();

        if (!skipFading)
        {
            canvas.SetActive(true);

            sceneFadingImageObject.CrossFadeAlpha(0, 0.00f, false);
            sceneFadingImageObject.CrossFadeAlpha(1, timeTillChangeScene, false);
            yield return new WaitForSeconds(timeTillChangeScene);
        }

        if (OnSceneWillChange != null)
        {
            OnSceneWillChange.Invoke();
        }

        async.allowSceneActivation = true;
    }

    /// <summary>
    /// Fades the cover back to transparent before hiding the canvas; with skipFading set, the
    /// canvas is hidden at once.
    /// </summary>
    IEnumerator OnSceneStart()
    {
        if (!skipFading)
        {
            sceneFadingImageObject.CrossFadeAlpha(0, timeTillChangeScene, false);
            yield return new WaitForSeconds(timeTillChangeScene);
        }

        canvas.SetActive(false);
    }

    void OnLevelWasLoaded(int levelIndex)
    {
        if (OnSceneChanged != null)
        {
            OnSceneChanged.Invoke(levelIndex);
        }

        if (OnSceneChangedName != null)
        {
            OnSceneChangedName.Invoke(Application.loadedLevelName);
        }

        if(DebugLevelName)
            Debug.Log(Application.loadedLevelName + " (Index: " + levelIndex + ") was loaded.");

        StartCoroutine(OnSceneStart());

        // The old current index must be saved before it is overwritten, so moving from 2 to 3
        // gives last 2 and current 3.
        lastSceneIndex = currentSceneIndex;
        currentSceneIndex = levelIndex;
    }


    public void LoadSinglePlayer()
    {
        ChangeToScene(1);

        // The load has only started at this point, so the single player canvas opens before the
        // new scene is active.
        menu_UiController.UIController.OpenSinglePlayerCanvas();
    }

}
