/*
 * Downloads queued asset bundles one at a time, unpacks each zip into its own folder under the
 * persistent data path and loads it into the sprite, prefab or sound systems. Download ends in
 * AssetBundleDownloadDone, which sets the helper's extract flag; the helper then runs
 * ExtractDownload on a background worker. That sets loadBundle, and the helper calls LoadBundle,
 * which records the version, saves the list and starts the next Download. When the queue is empty,
 * OnDownloadsDone fires.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Net;
using System.ComponentModel;
using Ionic.Zip;
using WelriBex;

public class AssetBundleManager : MonoBehaviour
{
	#region Public Variables

    /// <summary>
    /// Assigned in Awake; a newer instance destroys the previous one's GameObject and takes its
    /// place.
    /// </summary>
    public static AssetBundleManager manager { get; private set; }
    
    #endregion

    #region Events
    
    public event onDownloadStarted OnDownloadStarted;
    public event onDownloadProgressChanged OnDownloadProgressChanged;
    public event onDownloadsDone OnDownloadsDone;
    
    #endregion

    #region Public Delegates

    public delegate void onDownloadStarted();
    public delegate int onDownloadProgressChanged(float progress);
    public delegate void onDownloadsDone();

    #endregion

    #region Private Variables
    
    /// <summary>
    /// Replaced by a new WebClient on every Download call, with its progress and completion
    /// handlers attached again.
    /// </summary>
    private WebClient downloadManager;

    /// <summary>
    /// Set in Awake to persistentDataPath + "/Downloads/"; zips land in its tmp/ subfolder and each
    /// bundle in a subfolder named after it.
    /// </summary>
    private string downloadLocation = string.Empty;
    /// <summary>
    /// Name and version pairs for bundles on disk, loaded from the save controller and saved again
    /// after each bundle loads.
    /// </summary>
    private AssetBundleVersions versionList;

    /// <summary>
    /// Started before each download and stopped when it completes; UpdateValues divides the bytes
    /// received by its elapsed seconds.
    /// </summary>
    private Stopwatch stopWatch = new Stopwatch();

    /// <summary>
    /// FIFO queue: AddDownloadRequest appends, and GetNextDownloadRequest takes index 0.
    /// </summary>
    private List<AssetDownloadRequest> downloadRequests = new List<AssetDownloadRequest>();
    private List<AssetBundleReference> assetBundleContainer = new List<AssetBundleReference>();
    /// <summary>
    /// The request being downloaded, extracted and loaded. ExtractDownload and LoadBundle both read
    /// it, and Download overwrites it, so the next Download comes only after LoadBundle has used
    /// it.
    /// </summary>
    private AssetDownloadRequest currentDownloadingBundle;

    private bool loadingAsset;

    private BackgroundWorker zipExtracter;

    private string fileExtension = string.Empty;

    #endregion

    #region Public Properties

    public AssetBundleVersions VersionList { get { return versionList; } }

    #endregion

    #region Unity Methods

    void Awake()
    {
        // Kill duplicate AssetBundleManagers
        if (manager != null)
        {
            // Destroying the earlier instance's GameObject keeps a single persistent manager; the
            // static reference then points at this one.
            Destroy(manager.gameObject);
        }

        //Don't destroy on load
        DontDestroyOnLoad(this.gameObject);

        fileExtension = "_WIN";

        //Initialize
        manager = this;
        downloadLocation = Application.persistentDataPath + "/Downloads/";
        versionList = new AssetBundleVersions();
        versionList.assetBundleVersions = new List<KeyValuePair<string, int>>();

        //carica manualmente la lista delle versioni. Volendo può diventare un sistema di salvataggio ad-hoc con un json per velocizzare.
        //Se non dovessero esistere bundle scaricati allora la lista delle versioni è vuota e i bundle verranno riscaricati tutti
        versionList = all_GameSaveController.GameSavemanager.LoadAssetVersions();

        // A null list from the save is replaced with an empty one, so later Add, Remove and
        // lookups work.
        if (versionList.assetBundleVersions == null)
        {
            versionList.assetBundleVersions = new List<KeyValuePair<string, int>>();
        }

        else
        {
            Debug.Log(versionList.assetBundleVersions.Count + " bundles found");
        }
    }

    #endregion

    #region Public Methods

    public void Download()
    {
        using (var webClient = downloadManager = new WebClient())
        {
            // Check if there are any downloads scheduled.
            if (downloadRequests.Count > 0)
            {
                // The downloading flag makes the helper's Update show the loading screen and copy
                // the progress values into the UI.
                AssetBundleHelper.helper.downloading = true;
                // Get the next download request
                GetNextDownloadRequest(ref currentDownloadingBundle);

                //Add a listener for the DownloadProgress
                downloadManager.DownloadProgressChanged += UpdateValues;

                //Add a listener for when the download is done
                downloadManager.DownloadFileCompleted += AssetBundleDownloadDone;

                // Start the counter.
                stopWatch.Start();

                try
                {
                    if (!Directory.Exists(downloadLocation + "tmp/"))
                    {
                        Directory.CreateDirectory(downloadLocation + "tmp/");
                    }

                    // Get the downloadlink of the assetbundle
                    Uri uri = new Uri(currentDownloadingBundle.link);

                    //Start the download. When this is done, the callback AssetBundleDownloadDone is called.
                    downloadManager.DownloadFileAsync(uri, downloadLocation + "tmp/" + currentDownloadingBundle.assetBundleName + ".zip");
                }
                catch (Exception ex)
                {
                    // A failure here skips this request and starts the next queued one. The error
                    // dialog appears only when the failed request was the last in the queue.
                    Debug.Log(ex.Message);
                    if (downloadRequests.Count > 0)
                    {
                        Download();
                    }
                    else
                    {
                        all_ConnectionController.Connectioncontroller.ShowError(Errors.GetError(ErrorCodes.ErrorDownloadAssetBundle), Errors.GetError(ErrorCodes.ErrorUnknown));
                    }
                }
            }
            else
            {
                // With an empty queue, completion is announced only if there is a subscriber; the
                // helper's done flags are set inside that same check.
                if (OnDownloadsDone != null)
                {
                    OnDownloadsDone.Invoke();
                    AssetBundleHelper.helper.done = true;
                    AssetBundleHelper.helper.doneDownloading = true;
                }
            }
        }
    }

    public void LoadAssetBundleFromFile(AssetDownloadRequest request)
    {
        try
        {
            //Load in the new assetbundle
            AssetBundle bundle = AssetBundle.LoadFromFile(downloadLocation + request.assetBundleName + "/" + request.assetBundleName);

            // The file is downloadLocation/<name>/<name> as unpacked by ExtractDownload, e.g.
            // Downloads/cards/cards for a bundle named cards.
            AssetBundleReference abRef = new AssetBundleReference(bundle, request.version, request.link, request.bundleType);

            assetBundleContainer.Add(abRef);

            // The type string picks which system takes the bundle's contents; "Loca" and any
            // unlisted type are only kept in assetBundleContainer.
            switch (request.bundleType)
            {
                case "Sprite":
                    all_SpriteLoader.SpriteLoader.CreateSpriteListFromBundle(bundle, request.assetBundleName);
                    break;
                case "Prefab":
                    PrefabManager.manager.CreatePrefabListFromBundle(bundle, request.assetBundleName);
                    break;
                case "Loca":
                    break;
                case "SFX":
                    all_SoundController.SoundController.LoadSfxFromBundle(bundle, request.assetBundleName);
                    break;
                case "Music":
                    all_SoundController.SoundController.LoadMusicFromBundle(bundle, request.assetBundleName);
                    break;
            }
        }
        catch (Exception ex)
        {
            // Load failures are only logged; LoadBundle has already added the version and still
            // saves it.
            Debug.Log(ex.Message);
        }
    }

    #endregion

    #region Private Methods

    private void UpdateValues(object sender, DownloadProgressChangedEventArgs dlProgressChangedArg)
    {
        AssetBundleHelper.helper.progress = dlProgressChangedArg.ProgressPercentage;

        // Speed is whole KB received (integer division) divided by elapsed seconds, shown in KB
        // below 1024 KB/s and in MB otherwise. E.g. 3,145,728 bytes after 2 s gives 3072/2 = 1536
        // KB/s, so the MB branch shows 3/2 = "1.50 MB/s".
        if (((dlProgressChangedArg.BytesReceived / 1024) / stopWatch.Elapsed.TotalSeconds) < 1024)
        {
            AssetBundleHelper.helper.dlSpeed = string.Format("{0} KB/s", ((dlProgressChangedArg.BytesReceived / 1024) / stopWatch.Elapsed.TotalSeconds).ToString("0.00"));
        }
        else
        {
            AssetBundleHelper.helper.dlSpeed = string.Format("{0} MB/s", (((dlProgressChangedArg.BytesReceived / 1024) / 1024) / stopWatch.Elapsed.TotalSeconds).ToString("0.00"));
        }
        // Sizes are whole megabytes after integer division, e.g. 1,572,864 of 5,242,880 bytes
        // reads "1.0mb / 5mb".
        AssetBundleHelper.helper.dlSize = ((dlProgressChangedArg.BytesReceived/1024) / 1024).ToString("#0.0#") + "mb / " + ((dlProgressChangedArg.TotalBytesToReceive/1024) / 1024).ToString("#0.##") + "mb";
    }

    private void AssetBundleDownloadDone(object sender, AsyncCompletedEventArgs dlCompleteArg)
    {
        // If the downloadcounter is running, stop it.
        stopWatch.Stop();
        // On error, a decision dialog is shown with Application.Quit and
        // CheckAssetBundleInformation as its two actions; the queue is left as it is.
        if (dlCompleteArg.Error != null)
        {
            Debug.Log("###");
            Debug.Log(dlCompleteArg.Error.Message);
            all_ConnectionController.Connectioncontroller.ShowDecision("Error while downloading > " + dlCompleteArg.Error.Message + "\n\n Would you like to try again?", Application.Quit, all_ConnectionController.Connectioncontroller.CheckAssetBundleInformation);
        }
        else if (dlCompleteArg.Cancelled)
        {
            // A cancelled download only logs; no flag is set, so the cycle stops here.
            Debug.Log("Download was cancelled by user.");
        }
        else
        {
            Debug.Log("Helperclass > Extract");
            AssetBundleHelper.helper.downloading = false;
            // Clearing downloading stops the helper from overwriting the text Extract sets;
            // extract makes the helper start ExtractDownload on its next Update.
            AssetBundleHelper.helper.extract = true;
        }
    }

    private void UpdateExtractProgress(object sender, ExtractProgressEventArgs progress)
    {
        // Reports with no total are skipped, avoiding a divide by zero. Multiplying before
        // dividing keeps integer precision: 512 of 2048 bytes gives 25.
        if (progress.TotalBytesToTransfer != 0)
        {
            AssetBundleHelper.helper.progress = (int)((progress.BytesTransferred * 100) / progress.TotalBytesToTransfer);
        }
    }

    public void DoAsyncTask(DoWorkEventHandler task, RunWorkerCompletedEventHandler callback = null, object param = null)
    {
        // A new worker is made per call; the optional callback is attached before RunWorkerAsync,
        // so it is in place when the work ends.
        zipExtracter = new BackgroundWorker();
        zipExtracter.DoWork += task;

        if (callback != null)
        {
            zipExtracter.RunWorkerCompleted += callback;
        }

        zipExtracter.RunWorkerAsync(param);
    }

    public void ExtractDownload(object sender, DoWorkEventArgs e)
    {
        // Runs on the worker thread started by DoAsyncTask; isExtracting makes the helper show
        // extraction progress each frame.
        AssetBundleHelper.helper.isExtracting = true;
        Debug.Log("Extract download started. Extracting: " + currentDownloadingBundle.assetBundleName);

        if (!Directory.Exists(downloadLocation + currentDownloadingBundle.assetBundleName))
        {
            Directory.CreateDirectory(downloadLocation + currentDownloadingBundle.assetBundleName);
        }

        string[] dir = Directory.GetFiles(downloadLocation + "tmp/");
        if(File.Exists(downloadLocation + currentDownloadingBundle.assetBundleName + "/" + currentDownloadingBundle.assetBundleName))
        {
            File.Delete(downloadLocation + currentDownloadingBundle.assetBundleName + "/" + currentDownloadingBundle.assetBundleName);
        }
        try
        {
            using (ZipFile zip = new ZipFile(downloadLocation + "tmp/" + currentDownloadingBundle.assetBundleName + ".zip"))
            {
                // Byte progress during extraction feeds the helper's percentage through
                // UpdateExtractProgress.
                zip.ExtractProgress += UpdateExtractProgress;
                string extractLocation = downloadLocation + currentDownloadingBundle.assetBundleName + "/";
                string basePath = Path.GetFullPath(extractLocation);
                // Every entry's full path is checked against the bundle folder before ExtractAll.
                // An entry such as ../x throws into the catch below, and nothing is extracted.
                foreach (ZipEntry entry in zip)
                {
                    string entryPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
                    if (!entryPath.StartsWith(basePath, StringComparison.Ordinal))
                    {
                        throw new IOException("Archive entry outside of bundle folder: " + entry.FileName);
                    }
                }
                zip.ExtractAll(extractLocation, ExtractExistingFileAction.OverwriteSilently);
            }

            // Removes the old version entry for this name, and LoadBundle adds the new one,
            // keeping one entry per bundle. The break is needed because removing during foreach
            // makes the enumerator throw on its next step.
            foreach (KeyValuePair<string, int> keyval in versionList.assetBundleVersions)
            {
                if (keyval.Key == currentDownloadingBundle.assetBundleName)
                {
                    versionList.assetBundleVersions.Remove(keyval);
                    break;
                }
            }
            // Failing to delete the zip is only logged; the bundle still goes on to load.
            try
            {
                File.Delete(downloadLocation + "tmp/" + currentDownloadingBundle.assetBundleName + ".zip");
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            Debug.Log("Extracting done");
            // Hands control back to the helper's Update, which calls LoadBundle on the main
            // thread.
            AssetBundleHelper.helper.loadBundle = true;
        }
        catch (Exception ex)
        {
            Debug.Log("Error while trying to extract file: " + ex.Message);
            // Any extraction failure, the path check included, ends the cycle with the same
            // quit-or-retry decision as a failed download.
            all_ConnectionController.Connectioncontroller.ShowDecision("Error while downloading > " + ex.Message + "\n\n Would you like to try again?", Application.Quit, all_ConnectionController.Connectioncontroller.CheckAssetBundleInformation);
        }
       
    }

    public void LoadBundle()
    {
        // The version is added before saving so the saved list includes this bundle. isExtracting
        // is cleared after loading, then the next download starts or, with none queued,
        // OnDownloadsDone fires.
        versionList.assetBundleVersions.Add(new KeyValuePair<string, int>(currentDownloadingBundle.assetBundleName, currentDownloadingBundle.version));
        LoadAssetBundleFromFile(currentDownloadingBundle);
        all_GameSaveController.GameSavemanager.SaveAssetBundleVersions(versionList);
        AssetBundleHelper.helper.isExtracting = false;
        if (downloadRequests.Count > 0)
        {
            Download();
        }
        else
        {
            if (OnDownloadsDone != null)
            {
                OnDownloadsDone.Invoke();
            }
        }
    }

    public void Delete(string assetBundleName)
    {
        // Removes the bundle's whole folder; versionList is left unchanged.
        if (Directory.Exists(downloadLocation + assetBundleName))
        {
            Directory.Delete(downloadLocation + assetBundleName, true);
        }
    }

    public void AddDownloadRequest(AssetDownloadRequest request)
    {
        downloadRequests.Add(request);
    }

    private void GetNextDownloadRequest(ref AssetDownloadRequest request)
    {
        // Takes the oldest request; being a struct, it is copied into the ref target before being
        // removed from the queue.
        request = downloadRequests[0];
        downloadRequests.Remove(request);
    }

    /// <summary>
    /// Deletes every loose file in the Downloads root and every subfolder whose name is not a key
    /// in versionList, tmp included unless listed. Names are cut after the last '/', so
    /// .../Downloads/cards gives cards.
    /// </summary>
    private void RemoveUnwantedFiles()
    {
        string[] directories = Directory.GetDirectories(downloadLocation);
        string[] files = Directory.GetFiles(downloadLocation);
        List<string> directoryNames = new List<string>();
        for (int i = 0; i < directories.Length; i++)
        {
            directoryNames.Add(directories[i].Substring(directories[i].LastIndexOf('/') + 1));
        }

        for (int i = 0; i < files.Length; i++)
        {
            File.Delete(files[i]);
        }

        for (int i = 0; i < directoryNames.Count; i++)
        {
            bool correct = false;
            for (int j = 0; j < versionList.assetBundleVersions.Count; j++)
            {
                if (versionList.assetBundleVersions[j].Key == directoryNames[i])
                {
                    correct = true;
                    break;
                }
            }

            if (!correct)
            {
                Directory.Delete(downloadLocation + directoryNames[i], true);
            }
        }

        directories = Directory.GetDirectories(downloadLocation);
        List<string[]> finalizedFileList = new List<string[]>();

        for (int i = 0; i < directories.Length; i++)
        {
            finalizedFileList.Add(Directory.GetFiles(directories[i]));
        }
    }

    #endregion
}
