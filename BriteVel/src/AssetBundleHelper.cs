/*
 * Drives the download and extraction screen for AssetBundleManager by polling public flags every
 * frame. Manager callbacks set extract, loadBundle, isExtracting, downloading and the done flags.
 * Update turns each flag into a UI change or a call back into the manager, so extraction starts
 * and the extracted bundle loads from within Update. When downloads finish, the loading screen is
 * hidden, the Downloads/tmp folder is deleted and the component disables itself.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using UnityEngine.UI;

public class AssetBundleHelper : MonoBehaviour
{
    #region Public Properties

    /// <summary>
    /// Set in Awake to the last instance that woke; AssetBundleManager writes the progress fields
    /// and flags below through it.
    /// </summary>
    public static AssetBundleHelper helper { get; private set; }

    #endregion

    #region Public Variables

    /// <summary>
    /// Set by manager callbacks and polled in Update. extract and loadBundle are one-shot requests
    /// cleared before their work runs, and done with doneDownloading ends the loading screen.
    /// </summary>
    public bool extract;
    public bool downloading;
    public bool doneDownloading;
    public bool loadBundle;
    public bool isExtracting;
    public bool done;

    /// <summary>
    /// Percent from 0 to 100; e.g. 45 becomes slider value 0.45 and the text "45%".
    /// </summary>
    public int progress;

    [Header("DownloadUI")]
    public GameObject loadingScreen;
    public Slider progressBar;
    public Text dlSpeedText;
    public Text sizeText;
    public Text progressText;

    public string dlSpeed = string.Empty;
    public string dlSize = string.Empty;

    #endregion

    #region Unity Methods

    private void Awake()
    {
        helper = this;
    }

    void Start()
    {
        // Subscribes through the manager's static reference, which its Awake must already have
        // assigned.
        AssetBundleManager.manager.OnDownloadsDone += OnDownloadsDone;
    }

    void Update()
    {
        if(extract)
        {
            extract = false;
            Extract();
        }

        if (loadBundle)
        {
            
            loadBundle = false;
            AssetBundleManager.manager.LoadBundle();
        }

        if(isExtracting)
        {
            UpdateExtractProgress();
        }

        if (downloading)
        {
            if (!loadingScreen.activeSelf)
            {
                loadingScreen.SetActive(true);
                progressBar.gameObject.SetActive(true);
            }

            // During extraction the speed and size texts are left alone, so the "Extracting
            // files..." message set by Extract stays visible.
            if (!isExtracting)
                UpdateDownloadInfo();
        }

        if (doneDownloading && done)
        {
            Debug.Log("@@@@@@@ HIDE LOADING BAR");
            downloading = false;
            loadingScreen.SetActive(false);
            progressBar.gameObject.SetActive(false);

            if (Directory.Exists(Application.persistentDataPath + "/Downloads/tmp"))
            {
                Directory.Delete(Application.persistentDataPath + "/Downloads/tmp", true);
            }
            // Disabling the component stops Update, so none of these flags are polled again.
            this.enabled = false;
        }
    }

    #endregion

    #region Public Methods

    public void OnDownloadsDone()
    {
        Debug.Log("@@@@@@@ HIDE LOADING BAR");
        downloading = false;
        loadingScreen.SetActive(false);
        progressBar.gameObject.SetActive(false);
        StartCoroutine(TryRemoveTmp());
    }

    IEnumerator TryRemoveTmp()
    {
        // Deletion is retried once per frame, logging each failure, until the folder is gone; only
        // then is the component disabled.
        while (Directory.Exists(Application.persistentDataPath + "/Downloads/tmp"))
        {
            
            try
            {
                if (Directory.Exists(Application.persistentDataPath + "/Downloads/tmp"))
                {
                    Directory.Delete(Application.persistentDataPath + "/Downloads/tmp", true);
                }
            }
            catch (Exception exception)
            {
                Debug.Log(exception.Message);
            }
            yield return null;

        }

        this.enabled = false;
    }

    #endregion

    #region Private Methods

    private void UpdateExtractProgress()
    {
        progressBar.value = progress * 0.01f;
        progressText.text = progress + "%";
    }

    private void UpdateDownloadInfo()
    {
        progressBar.value = progress * 0.01f;
        progressText.text = progress + "%";
        dlSpeedText.text = dlSpeed;
        sizeText.text = dlSize;
    }

    private void Extract()
    {
        dlSpeedText.text = "Extracting files...";
        Debug.Log("dlSpeed text: " + dlSpeedText.text);
        // Extraction runs on a BackgroundWorker. ExtractDownload sets isExtracting and later
        // loadBundle, which Update picks up on a following frame.
        AssetBundleManager.manager.DoAsyncTask(AssetBundleManager.manager.ExtractDownload);
    }

    #endregion
}
