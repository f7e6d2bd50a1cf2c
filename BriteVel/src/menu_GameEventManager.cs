/*
 * Fetches advert and event entries from a server, lists every entry, and pops up image adverts the
 * player has not hidden for the day. Load requests the JSON, builds a GameEvent and a list object
 * for each entry, and queues the unhidden ones. LoadIMG drains that queue into loadedAdvertises
 * with their images attached. ShowNextAdvertise and RemoveAdvertise then page through
 * loadedAdvertises, highest ID first. Hidden IDs are kept in PlayerPrefs under dontAdv as a
 * comma-separated string, which a new day clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using NorriFen;
using TimeExtension;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fixed description of one advert or event as parsed from the server, except for its sprite, which
/// is filled in once after the image downloads.
/// </summary>
public class GameEvent
{
    private Sprite _image;
    private bool _isEvent = false;
    private DateTime _startTime, _endTime;
    private int _advertiseID;
    private string _imgURL, _advertiseURL, _message;

    public GameEvent(int ID, string imgURL, string advertiseURL, DateTime startTime, DateTime endTime, bool isEvent, string message)
    {
        _advertiseID = ID;
        _imgURL = imgURL;
        _advertiseURL = advertiseURL;
        _startTime = startTime;
        _endTime = endTime;
        _isEvent = isEvent;
        _message = message;
    }

    /// <summary>
    /// Only the first assignment takes effect; any later assignment is ignored with a warning.
    /// </summary>
    public Sprite image
    {
        get
        {
            return _image;
        }
        set
        {
            if (_image == null)
            {
                _image = value;
                return;
            }
            Debug.LogWarning("Advertise already got an image assigned!");
        }
    }

    public bool isEvent
    {
        get
        {
            return _isEvent;
        }
    }

    public DateTime startTime
    {
        get
        {
            return _startTime;
        }
    }

    public DateTime endTime
    {
        get
        {
            return _endTime;
        }
    }

    public int advertiseID
    {
        get
        {
            return _advertiseID;
        }
    }

    public string imgURL
    {
        get
        {
            return _imgURL;
        }
    }

    public string advertiseURL
    {
        get
        {
            return _advertiseURL;
        }
    }

    public string message
    {
        get
        {
            return _message;
        }
    }
}

public class GameEventManager : MonoBehaviour
{
    public const string advertiseURL = "http://203.0.113.10/TempFolder/advertiseTest.php";

    public float timeOut;

    public GameObject eventPrefab, advertiseWindow, eventContainer;

    public Image advertiseContainer;

    public Text availabilityText;

    public Toggle marker;

    public GameObject TopPanel;
    public GameObject BottomPanel;
    public GameObject MoreInfoPanel;

    private GameEvent currentShown;

    /// <summary>
    /// openedFirstAdvertise keeps LoadIMG from reopening a popup that is already showing;
    /// markedAsDontShowAgain holds the toggle state for the advert currently shown.
    /// </summary>
    private bool openedFirstAdvertise = false, markedAsDontShowAgain;

    [Header("UiReferences")]
    public Text targetGraphic;
    public Text targetType;
    public Text targetSubject;
    public Text targetTimeIn;
    public Text targetMessage;

    List<GameEvent> loadedAdvertises = new List<GameEvent>(), advertisesToLoad = new List<GameEvent>();

    public void DebugResetIDs()
    {
        PlayerPrefs.DeleteKey("dontAdv");
    }

    public void DebugResetDate()
    {
        PlayerPrefs.DeleteKey("advTime");
    }

    /// <summary>
    /// A new day clears the advertised flag; loading happens only while the flag is absent, and
    /// OnApplicationQuit removes it, so the next launch loads as well.
    /// </summary>
    void Start()
    {
        advertiseWindow.SetActive(false);
        if (CheckIfNewDay())
        {
            PlayerPrefs.DeleteKey("advertised");
            PlayerPrefs.Save();
        }

        if (!PlayerPrefs.HasKey("advertised"))
        {
            LoadAdvertise(true);
            PlayerPrefs.SetInt("advertised", 1);
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.DeleteKey("advertised");
    }

    /// <summary>
    /// Besides reporting a new day, this wipes the hidden-ID list, so adverts hidden earlier show
    /// again.
    /// </summary>
    public bool CheckIfNewDay()
    {
        if (DailyLogin.isNewDay(true, true))
        {
            PlayerPrefs.SetString("dontAdv", string.Empty);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Splits the stored list on commas and compares ID with each parsed part; the empty piece
    /// after the trailing comma fails TryParse and is skipped. Example: a stored "3,7," gives "3",
    /// "7" and "", so Marked(7) returns true.
    /// </summary>
    bool Marked(int ID)
    {
        string[] dontshow = PlayerPrefs.GetString("dontAdv").Split(',');

        for (int i = 0; i < dontshow.Length; i++)
        {
            int o = -999;
            if (int.TryParse(dontshow[i], out o) && ID == o)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Flips the mark and then closes the current advert. If it was unmarked, it becomes marked and
    /// RemoveAdvertise stores the ID; if it was marked, it becomes unmarked and nothing is stored.
    /// </summary>
    public void DontShowAgain()
    {
        if (!markedAsDontShowAgain)
        {
            markedAsDontShowAgain = true;
        }
        else
        {
            markedAsDontShowAgain = false;
        }
        RemoveAdvertise();
    }
    /// <summary>
    /// Appends the ID and a comma, so "3," plus 7 becomes "3,7,"; PlayerPrefs.Save is not called
    /// here.
    /// </summary>
    void DontShowAgainToday(int ID)
    {
        string dontShowToday = PlayerPrefs.GetString("dontAdv");
        dontShowToday += ID + ",";
        PlayerPrefs.SetString("dontAdv", dontShowToday);
    }

    public void OpenURL()
    {
        Application.OpenURL(currentShown.advertiseURL);
    }

    /// <summary>
    /// Fills the more-info panel for any listed entry, hidden or not, and sets currentShown, which
    /// OpenURL then uses.
    /// </summary>
    public void OpenEvent(GameEvent gameEvent)
    {
        currentShown = gameEvent;
        if (currentShown.isEvent)
        {
            targetGraphic.text = "Event";
        }
        else
        {
            targetGraphic.text = "News";
        }

        targetType.text = string.Empty;
        targetSubject.text = string.Empty;
        targetTimeIn.text = currentShown.startTime + " - " + currentShown.endTime;
        targetMessage.text = currentShown.message;
        OpenMoreInfoPanel(true);
    }

    public void OpenMoreInfoPanel(bool Open)
    {
        TopPanel.SetActive(!Open);
        BottomPanel.SetActive(!Open);
        MoreInfoPanel.SetActive(Open);
    }

    /// <summary>
    /// Lädt Advertises.
    /// </summary>
    /// <param name="showIfLoaded">Wenn true, zeigt das Advertise möglichst schnell an.</param>
    public void LoadAdvertise(bool showIfLoaded = false)
    {
        StartCoroutine(Load(showIfLoaded));
    }

    /// <summary>
    /// Sorts by advertiseID in descending order and shows the first entry, so the highest ID
    /// appears first; index 0 is read without a check, so at least one loaded advert is expected.
    /// </summary>
    public void ShowNextAdvertise()
    {
        SortList(ref loadedAdvertises, SortingOrder.DESCENDING);
        currentShown = loadedAdvertises[0];
        advertiseWindow.SetActive(true);
        if (availabilityText != null)
        {
            availabilityText.text = loadedAdvertises[0].startTime + "から\n" + loadedAdvertises[0].endTime + "まで";
        }
        advertiseContainer.gameObject.SetActive(true);
        advertiseContainer.sprite = loadedAdvertises[0].image;
    }

    /// <summary>
    /// Stores the ID if marked and drops the current advert. It then shows the next one, or, once
    /// none remain, resets openedFirstAdvertise so a later load can open the popup again, and
    /// closes the window.
    /// </summary>
    public void RemoveAdvertise()
    {
        if (markedAsDontShowAgain)
        {
            DontShowAgainToday(currentShown.advertiseID);
            markedAsDontShowAgain = false;
        }
        advertiseContainer.gameObject.SetActive(false);
        loadedAdvertises.Remove(currentShown);
        if (loadedAdvertises.Count > 0)
        {
            marker.isOn = false;
            markedAsDontShowAgain = false;
            ShowNextAdvertise();
        }
        else
        {
            openedFirstAdvertise = false;
            advertiseContainer.gameObject.SetActive(true);
            advertiseWindow.SetActive(false);
        }
    }

    IEnumerator Load(bool showIfLoaded)
    {
        float startTime = Time.time;
        WWWForm advertiseRequestForm = new WWWForm();
        advertiseRequestForm.AddField("function", "getAllAdvertisers");

        // The base address comes from the BRITEVEL_SERVER environment variable, with a fallback,
        // and the request posts function=getAllAdvertisers.
        WWW advertiseRequest = new WWW((System.Environment.GetEnvironmentVariable("BRITEVEL_SERVER") ?? "http://203.0.113.20/nogrid/") + "DataController.php", advertiseRequestForm);
        // Waits while the request is pending and fewer than timeOut seconds have passed; if the
        // request is still unfinished, a warning is logged and the load ends with no list changed.
        while (!advertiseRequest.isDone && (Time.time < startTime + timeOut))
        {
            yield return advertiseRequest;
        }
        if (!advertiseRequest.isDone)
        {
            Debug.LogWarning("Couldn't load advertise.");
            yield break;
        }
        Debug.Log(advertiseRequest.text);
        object advertiseResponse = Json.Deserialize(advertiseRequest.text);

        List<Dictionary<string, object>> advertises = new List<Dictionary<string, object>>();
        // The response must be a JSON array of objects; anything else fails these casts.
        List<object> responseList = (List<object>)advertiseResponse;
        for (int i = 0; i < responseList.Count; i++)
        {
            advertises.Add((Dictionary<string, object>)responseList[i]);
        }

        object info = null;
        for (int i = 0; i < advertises.Count; i++)
        {
            //Abfrage Code
            int advertiseID = -999;
            // Missing keys keep these defaults: an ID of -999, empty strings, both dates set to
            // now, and isEvent false.
            string imgURL = string.Empty, advURL = string.Empty, message = string.Empty;
            bool isEvent = false;
            DateTime startDate = DateTime.Now, endDate = DateTime.Now;

            if (advertises[i].TryGetValue("advertise_id", out info))
            {
                int.TryParse(info.ToString(), out advertiseID);
            }
            if (advertises[i].TryGetValue("imageURL", out info))
            {
                imgURL = info.ToString();
            }
            if (advertises[i].TryGetValue("advURL", out info))
            {
                advURL = info.ToString();
            }
            if (advertises[i].TryGetValue("startTime", out info))
            {
                startDate = DateTime.Parse(info.ToString());
            }
            if (advertises[i].TryGetValue("endTime", out info))
            {
                endDate = DateTime.Parse(info.ToString());
            }
            if (advertises[i].TryGetValue("message", out info))
            {
                message = info.ToString();
            }
            // Only the exact text "1" marks an event; any other value leaves the entry as news.
            if (advertises[i].TryGetValue("isEvent", out info) && info.ToString() == "1")
            {
                isEvent = true;
            }

            GameEvent gameEvent = new GameEvent(advertiseID, imgURL, advURL, startDate, endDate, isEvent, message);

            // Every entry gets a list object, including hidden ones; only the popup queue skips
            // them.
            GameObject gameEventObject = Instantiate(eventPrefab, Vector3.zero, Quaternion.identity);
            gameEventObject.transform.SetParent(eventContainer.transform);
            gameEventObject.GetComponent<menu_GameEventObject>().SetReference(this, gameEvent);

            if (!Marked(advertiseID))
            {
                advertisesToLoad.Add(gameEvent);
            }

            // This check sits inside the loop, so a LoadIMG coroutine starts for each entry that
            // leaves the queue non-empty, and all of them drain the same shared queue.
            if (advertisesToLoad.Count > 0)
            {
                StartCoroutine(LoadIMG(showIfLoaded));
            }
        }
        yield break;
    }

    /// <summary>
    /// Downloads each queued image in order, wraps it in a sprite that spans the whole texture with
    /// a centered pivot, and moves the advert into loadedAdvertises. Once the queue is empty, it
    /// opens the popup if that was requested and the popup is not already open.
    /// </summary>
    IEnumerator LoadIMG(bool showIfLoaded)
    {
        while (advertisesToLoad.Count > 0)
        {
            GameEvent nextAdvertise = GetNextAdvertise();
            WWW loadIMGRequest = new WWW(nextAdvertise.imgURL);
            while (!loadIMGRequest.isDone)
            {
                yield return loadIMGRequest;
            }
            Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.DXT1, false);
            loadIMGRequest.LoadImageIntoTexture(image);
            Sprite sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
            nextAdvertise.image = sprite;
            loadedAdvertises.Add(nextAdvertise);
        }
        if (showIfLoaded && !openedFirstAdvertise)
        {
            openedFirstAdvertise = true;
            ShowNextAdvertise();
        }
    }

    GameEvent GetNextAdvertise()
    {
        GameEvent nextAdvertise = advertisesToLoad[0];
        advertisesToLoad.Remove(nextAdvertise);
        return nextAdvertise;
    }

    /// <summary>
    /// Replaces the caller's list with a newly sorted copy through ref. OrderBy is stable, so equal
    /// IDs keep their order, and any other SortingOrder leaves the list unchanged.
    /// </summary>
    void SortList(ref List<GameEvent> listOfAdvertise, SortingOrder sortingOrder)
    {
        switch (sortingOrder)
        {
            case SortingOrder.ASCENDING:
                {
                    listOfAdvertise = listOfAdvertise.OrderBy(o => o.advertiseID).ToList();
                    break;
                }

            case SortingOrder.DESCENDING:
                {
                    listOfAdvertise = listOfAdvertise.OrderByDescending(o => o.advertiseID).ToList();
                    break;
                }
        }
    }
}
