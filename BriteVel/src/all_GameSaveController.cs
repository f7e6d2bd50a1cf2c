/*
 * Keeps one long-lived instance that stores and reads game data as BinaryFormatter files under
 * Unity's persistent data path, with one file per kind of data. Each Save method creates or
 * overwrites its file, logs any error and closes the stream; the location and stage savers then
 * push the list on to all_StageDataController. Each Load method returns an empty or default object
 * when the file is absent. On a failed read it logs the error and, for AI, dialogue, location,
 * stage and news data, asks all_ConnectionController to fetch the data again, while still
 * returning the empty default. Settings fall back to defaults with no fetch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class all_GameSaveController : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake and read only by SaveAssetBundleVersions; the other methods call
    /// Application.persistentDataPath directly, which lets the static ones work without an
    /// instance.
    /// </summary>
    string appDataPath = string.Empty;
    
    #region SINGLETON PATTERN
    /* Singleton pattern */
    public static all_GameSaveController GameSavemanager
    {
        get;
        private set;
    }
    void Awake()
    {
        // The first instance to wake keeps the role: any later copy destroys its own GameObject
        // and returns before touching the static property, and the kept instance survives scene
        // loads.
        if (GameSavemanager != null && GameSavemanager != this)
        {
            Destroy(this.gameObject);
            return;
        }

        GameSavemanager = this;
        DontDestroyOnLoad(this.gameObject);

        appDataPath = Application.persistentDataPath;
    }
    #endregion

    public void SaveAssetBundleVersions(AssetBundleVersions versions)
    {
        FileStream file = null;

        try
        {
            BinaryFormatter binary = new BinaryFormatter();
            file = File.Create(appDataPath + "/assetVersions.agm");
            binary.Serialize(file, versions);
            // The stream is closed again after the catch; a second Close on a FileStream does
            // nothing, and that outer call also covers the case where Serialize throws.
            file.Close();
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while trying to save asset version file >> " + e.Message);
        }

        if (file != null)
            file.Close();
    }

    public AssetBundleVersions LoadAssetVersions()
    {
        AssetBundleVersions versions = new AssetBundleVersions();

        if (File.Exists(Application.persistentDataPath + "/assetVersions.agm"))
        {
            BinaryFormatter binary = new BinaryFormatter();
            // File.Open sits outside the try, so an exception from opening the file reaches the
            // caller; only deserialization errors are caught here.
            FileStream file = File.Open(Application.persistentDataPath + "/assetVersions.agm", FileMode.Open);

            try
            {
                versions = (AssetBundleVersions)binary.Deserialize(file);
            }
            catch (System.Exception e)
            {
                // After a failed read, the empty AssetBundleVersions created above is returned.
                Debug.Log(e.Message + " ## Asset versions file corrupt or incompatible, download again.");
            }

            file.Close();
        }

        return versions;
    }

    /// <summary>
    /// Static, so it can be called without the singleton; LoadAIData and both dialogue methods are
    /// static too.
    /// </summary>
    public static void SaveAIData(List<AI> aiList)
    {
        FileStream file = null;

        try
        {
            BinaryFormatter binary = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/AI.agm");
            binary.Serialize(file, aiList);
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while trying to save AI file >> " + e.Message);
        }

        if (file != null)
            file.Close();
    }

    public static List<AI> LoadAIData()
    {
        List<AI> aiList = new List<AI>();

        if (File.Exists(Application.persistentDataPath + "/AI.agm"))
        {
            BinaryFormatter binary = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/AI.agm", FileMode.Open);

            try
            {
                aiList = (List<AI>)binary.Deserialize(file);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " ## AI file corrupt or incompatible, download again.");
                // The re-fetch is started here, but this call still returns the empty list created
                // above.
                all_ConnectionController.Connectioncontroller.GetAllAI();
            }

            file.Close();
        }

        return aiList;
    }

    public static void SaveStageDialogue(List<Conversation> conversations, List<Phrase> phrases)
    {
        FileStream file = null;

        try
        {
            // Wrapping conversations and phrases in one Dialogues object writes both to a single
            // file, so they load back together.
            Dialogues dialogues = new Dialogues(conversations, phrases);
            BinaryFormatter binary = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/Dialogues.agm");
            binary.Serialize(file, dialogues);
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while trying to save dialogue file >> " + e.Message);
        }

        if (file != null)
            file.Close();
    }

    public static Dialogues LoadDialogues()
    {
        Dialogues dialogues = new Dialogues();

        if (File.Exists(Application.persistentDataPath + "/Dialogues.agm"))
        {
            BinaryFormatter binary = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/Dialogues.agm", FileMode.Open);

            try
            {
                dialogues = (Dialogues)binary.Deserialize(file);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " ## Dialogue file corrupt or incompatible, download again.");
                all_ConnectionController.Connectioncontroller.GetStageDialogues();
            }

            file.Close();
        }

        return dialogues;
    }

    public void SaveLocationData(ref List<Location> locationList)
    {
        FileStream file = null;

        try
        {
            BinaryFormatter binary = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/LocationData.agm");
            binary.Serialize(file, locationList);
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while trying to save location info. (" + e.Message + ")");
        }

        if (file != null)
            file.Close();

        // Runs whether or not the file write succeeded, so the stage data controller always
        // receives the list that was passed in.
        all_StageDataController.StageDataController.SetLocationData(locationList);
    }

    public List<Location> GetLocationData()
    {
        BinaryFormatter binary = new BinaryFormatter();
        List<Location> locationList = new List<Location>();

        if (File.Exists(Application.persistentDataPath + "/LocationData.agm"))
        {
            FileStream file = File.Open(Application.persistentDataPath + "/LocationData.agm", FileMode.Open);

            try
            {
                locationList = (List<Location>)binary.Deserialize(file);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " ## Location file corrupt or incompatible, download again.");
                all_ConnectionController.Connectioncontroller.GetLocationData();
            }

            file.Close();
        }

        return locationList;
    }

    public void SaveStageData(List<Stage> stageList, bool loadstagedata = true)
    {
        FileStream file = null;

        try
        {
            BinaryFormatter binary = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/Stage.agm");
            binary.Serialize(file, stageList);
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while trying to save stage file >> " + e.Message);
        }

        if (file != null)
            file.Close();

        // Passing false writes the file without updating all_StageDataController.
        if (loadstagedata)
            all_StageDataController.StageDataController.SetAllStagesData(stageList);
    }

    public List<Stage> GetStageData()
    {
        List<Stage> stageList = new List<Stage>();

        if (File.Exists(Application.persistentDataPath + "/Stage.agm"))
        {
            BinaryFormatter binary = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/Stage.agm", FileMode.Open);

            try
            {
                stageList = (List<Stage>)binary.Deserialize(file);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " ## Stage file corrupt or incompatible, download again.");
                all_ConnectionController.Connectioncontroller.GetStageData();
            }

            file.Close();
        }

        return stageList;
    }

    /// <summary>
    /// Merges the incoming news into what is stored before writing. Entries are matched by id: a
    /// match copies title, body and unlocked_by onto the stored entry and keeps its other fields,
    /// an unmatched server item is appended, and stored items missing from the server list are
    /// kept. For example, stored ids 1 and 2 with server ids 2 and 3 save as 1, an updated 2, and
    /// 3.
    /// </summary>
    public void SaveAllNews(List<New> newsList)
    {

        List<New> tempList = GetAllNewsLocal();

        // With nothing stored, or a stored file that failed to load, the server list is written as
        // given.
        if (tempList.Count != 0)
        {
            foreach (New serverNews in newsList)
            {
                bool alreadyExist = false;
                foreach (New localNews in tempList)
                {
                    if (serverNews.id == localNews.id)
                    {
                        localNews.title = serverNews.title;
                        localNews.body = serverNews.body;
                        localNews.unlocked_by = serverNews.unlocked_by;
                        alreadyExist = true;
                        break;
                    }
                }
                if (!alreadyExist)
                    tempList.Add(serverNews);
            }
            // Only the local parameter is reassigned; the caller's list object is not changed.
            newsList = tempList;
        }

        FileStream file = null;

        try
        {
            BinaryFormatter binary = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/News.agm");
            binary.Serialize(file, newsList);
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while trying to save stage file >> " + e.Message);
        }

        if (file != null)
            file.Close();
    }

    public List<New> GetAllNewsLocal()
    {
        List<New> newsList = new List<New>();
        if (File.Exists(Application.persistentDataPath + "/News.agm"))
        {
            BinaryFormatter binary = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/News.agm", FileMode.Open);

            try
            {
                newsList = (List<New>)binary.Deserialize(file);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " ## News file corrupt or incompatible, download again.");
                all_ConnectionController.Connectioncontroller.GetAllNews();
            }

            file.Close();
        }

        return newsList;
    }

    public void SaveSettingData(SettingData savedata)
    {
        FileStream file = null;

        try
        {
            BinaryFormatter binary = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/SettingData.dat");
            SettingData d = new SettingData();
            binary.Serialize(file, savedata);
        }
        catch (System.Exception e)
        {
            Debug.Log("Error while trying to save settings. (" + e.Message + ")");
        }

        if (file != null)
            file.Close();
    }

    public SettingData LoadSettingData()
    {
        SettingData settings = new SettingData();
        if (File.Exists(Application.persistentDataPath + "/SettingData.dat"))
        {
            BinaryFormatter bin = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/SettingData.dat", FileMode.Open);

            // sets starts as the defaults, so a failed Deserialize leaves the defaults in place.
            SettingData sets = settings;

            try
            {
                sets = (SettingData)bin.Deserialize(file);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message + " ## Settings file corrupt or incompatible, using defaults.");
            }

            file.Close();
            settings = sets;
            return settings;
        }
        else
            return settings;
    }

    /// <summary>
    /// Afterwards the file exists again holding a freshly constructed SettingData, so the next load
    /// reads defaults from disk.
    /// </summary>
    public void DeleteSettingData()
    {
        if (File.Exists(Application.persistentDataPath + "/SettingData.dat"))
            File.Delete(Application.persistentDataPath + "/SettingData.dat");

        SettingData initialData = new SettingData();
        SaveSettingData(initialData);
    }

}
