/*
 * Loads game-wide settings once and keeps them across scenes. On the first instance's Awake, a
 * coroutine posts a "getRankInfo" request and waits at most five seconds. It fills parallel lists
 * of rank names and point limits from the JSON reply. The rank lookups, hints and localized path
 * helpers all read those lists or the current language from the localization controller. Hints are
 * read from text resources in Start, so GetRandomHint works only after Start has run.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A name and point threshold pair; its fields are private, so the code here only stores instances
/// in listOfRanks.
/// </summary>
public class Rank
{
    string rank_name;

    int points_needed;

    public Rank(string name, int points)
    {
        rank_name = name;
        points_needed = points;
    }
}

public class all_GameConstants : MonoBehaviour
{
    // Singleton
    public static all_GameConstants GameConstants { get; private set; }

    // Constants
    public static readonly string serverURL = System.Environment.GetEnvironmentVariable("BRITEVEL_SERVER") ?? "http://203.0.113.10/nogrid/";

    // Localized Hints
    string[] englishHint;
    string[] japaneseHint;
    string[] germanHint;

    // States
    public bool subscribeDone;

    // Screen ratio
    float screenRatio;

    /// <summary>
    /// Used to resize the text from text components.
    /// </summary>
    [Tooltip("Used to resize the text from text components.")]
    public Vector2 referenceScreenResolution = Vector2.zero;

    // Server request list
    List<object> versionList = new List<object>();

    // Rank Stuff
    List<Rank> listOfRanks = new List<Rank>();
    /// <summary>
    /// Index i in rankinkLimits and in rankNames describes the same rank, in the order the server
    /// sent them.
    /// </summary>
    public List<int> rankinkLimits = new List<int>();
    public List<string> rankNames = new List<string>();

    // Target FPS :)
    public int fpsLimit = 60;

    // Game Map size reference
    public int referenceMapHeight = 4096;

    public int referenceMapWidth = 1024;

    private void Awake()
    {
        // Only the first instance keeps its GameObject and asks the server for ranks.
        if (GameConstants != null && GameConstants != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            GameConstants = this;

            GetRanksFromServer();
        }

        // Set ratio
        float width = Screen.width;
        float height = Screen.height;

        // Width over height: a 1080x1920 portrait screen gives 0.5625, and a 1920x1080 screen
        // gives about 1.78.
        screenRatio = width / height;
    }

    private void Start()
    {
        // Get hints
        LocalizeHints();
        Application.targetFrameRate = fpsLimit;
    }

    public bool IsMobile()
    {
        // True for screens narrower than 3:4, so 0.5625 counts as mobile and 1.78 does not.
        if (screenRatio < 0.75f)
            return true;
        return false;
    }

    public void SetVersions(List<object> versionList)
    {
        this.versionList = versionList;
    }

    public List<object> GetVersions()
    {
        return versionList;
    }

    public void GetRanksFromServer()
    {
        StartCoroutine(GetRanksFromServerRoutine());
    }

    IEnumerator GetRanksFromServerRoutine()
    {
        // The timeout is measured in scaled game time, so the deadline moves with Time.timeScale.
        float startTime = Time.time;
        float timeOut = 5f;

        WWWForm RanksRequestForm = new WWWForm();

        RanksRequestForm.AddField("function", "getRankInfo");

        WWW RanksRequest = new WWW(serverURL + "DataController.php", RanksRequestForm);

        // Yields the request each frame until it finishes or five seconds have passed.
        while (!RanksRequest.isDone && Time.time < startTime + timeOut)
        {
            yield return RanksRequest;
        }

        // Requires all_GameSettings to exist before this coroutine reaches this point.
        if (all_GameSettings.GameSettings.debug)
            Debug.Log(RanksRequest.text);
        // An empty reply after the deadline is only logged. A non-empty reply is parsed. An empty
        // reply before the deadline is ignored.
        if (RanksRequest.text == string.Empty && Time.time > startTime + timeOut)
        {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Timeout: Couldn't reach server.");
        }
        else if (RanksRequest.text != string.Empty)
        {
            BuildRankConstants(RanksRequest.text);
        }

        yield return null;
    }

    void BuildRankConstants(string response)
    {
        // Json Pack
        var jsonPack = (List<object>)Json.Deserialize(response);

        object rData = null;

        // Go through list
        foreach (var item in jsonPack)
        {
            string name = string.Empty;
            int points = -1;

            var tempDict = (Dictionary<string, object>)item;

            // Make sure there is value
            if (tempDict.TryGetValue("rank_name", out rData))
                name = rData.ToString();
            if (tempDict.TryGetValue("points_needed", out rData))
                points = Convert.ToInt32(rData);

            // Failsafe
            if (name == string.Empty || points == -1)
                continue;

            // Add it in the list
            listOfRanks.Add(new Rank(name, points));
            rankNames.Add(name);
            rankinkLimits.Add(points);
        }
    }

    /// <summary>
    /// Counts how many limits are at or below the points and returns that count minus one. With
    /// limits 0,100,300,500 and 150 points, rank reaches 2 and 1 is returned. An empty limit list
    /// throws on the first read.
    /// </summary>
    public int GetRankFromPoints(int currentPoints)
    {
        int rank = 0;

        while (currentPoints >= rankinkLimits[rank])
        {
            rank++;
            // Passing every limit returns the top rank. With limits 0,100,300 and 500 points the
            // loop reaches 3 and returns 2.
            if (rank == rankinkLimits.Count)
                return rank - 1;
        }

        rank -= 1;

        // Points below the first limit leave rank at -1, which is raised to 0.
        if (rank < 0)
            rank = 0;

        return rank;
    }

    public int GetPointsLimitsfromRank(int rank)
    {
        // Ranks of 10 or more read index 9, so at least ten limits must be loaded; a negative rank
        // throws.
        if (rank < 10)
            return rankinkLimits[rank];
        else
            return rankinkLimits[9];
    }

    public Sprite GetAiRank(int rankID)
    {
        // Rank 3 loads the sprite "Rank_3" from the "icons" set.
        return all_SpriteLoader.SpriteLoader.GetSprite("icons", "Rank_" + rankID);
    }

    public string GetRankName(int rank)
    {
        return rankNames[rank];
    }

    public string GetRandomHint()
    {
        string hint = string.Empty;

        // The random index runs from 0 up to one less than the array length. A language other than
        // these three returns an empty string.
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
            hint = englishHint[UnityEngine.Random.Range(0, englishHint.Length)];
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
            hint = japaneseHint[UnityEngine.Random.Range(0, japaneseHint.Length)];
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German)
            hint = germanHint[UnityEngine.Random.Range(0, germanHint.Length)];

        return hint;
    }

    void LocalizeHints()
    {
        // Splitting on '\n' leaves an empty last hint if the file ends with a newline, and leaves
        // '\r' on each line for CRLF files.
        TextAsset textFile = Resources.Load<TextAsset>("Localization/en/Hints_en");
        englishHint = textFile.ToString().Split('\n');
        textFile = Resources.Load<TextAsset>("Localization/jp/Hints_jp");
        japaneseHint = textFile.ToString().Split('\n');
        textFile = Resources.Load<TextAsset>("Localization/de/Hints_de");
        germanHint = textFile.ToString().Split('\n');
    }

    public string GetNumberPath(NumbersSprite number)
    {
        string pathPrefix = string.Empty;

        // Maps each number style to its sprite name prefix; unlisted values give an empty string.
        switch (number)
        {
            case NumbersSprite.Red_S:
                return "RedS_";
            case NumbersSprite.Red_L:
                return "RedL_";
            case NumbersSprite.Blue_S:
                return "BlueS_";
            case NumbersSprite.Blue_L:
                return "BlueL_";
            case NumbersSprite.Purple_S:
                return "PurpleS_";
            case NumbersSprite.Purple_L:
                return "PurpleL_";
            case NumbersSprite.Green_S:
                return "GreenS_";
            case NumbersSprite.Green_L:
                return "GreenL_";
            case NumbersSprite.Pink_S:
                return "PinkS_";
            case NumbersSprite.Pink_L:
                return "PinkL_";
            case NumbersSprite.Black_S:
                return "BlackS_";
            case NumbersSprite.Stage:
                return "Stage_";
            case NumbersSprite.Silver:
                return "Silver_";
            case NumbersSprite.DigitalNum:
                return "Digi_";
            case NumbersSprite.Cards:
                return "Cards_";
            case NumbersSprite.CardsF:
                return "CardsF_";
            case NumbersSprite.DeckV:
                return "DeckV_";
            case NumbersSprite.DeckB:
                return "DeckB_";
            default:
                return pathPrefix;
        }
    }

    public string GetIconPath(IconSprite icon)
    {
        string pathPrefix = string.Empty;

        // Maps each icon type to its sprite name prefix; unlisted values give an empty string.
        switch (icon)
        {
            case IconSprite.Status_Icon:
                return "Status_Icon_";
            case IconSprite.Rank_Icon:
                return "Rank_Icon_";
            case IconSprite.Cost:
                return "Cost_";
            case IconSprite.HP:
                return "HP_";
            case IconSprite.Skill:
                return "Skill_";
            case IconSprite.Frame:
                return "Frame_";
            default:
                return pathPrefix;
        }
    }

    public string GetNamePath()
    {
        int currentLanguage = GetCurrentLanguage();

        // German (2) reuses the English field name; the default case is unreachable because
        // GetCurrentLanguage returns only 0 to 2.
        switch (currentLanguage)
        {
            case 0:
                return "name_en";
            case 1:
                return "name_jp";
            case 2:
                return "name_en";
            default:
                return string.Empty;
        }
    }

    public string GetDescriptionPath()
    {
        int currentLanguage = GetCurrentLanguage();

        switch (currentLanguage)
        {
            case 0:
                return "card_desc_en";
            case 1:
                return "card_desc_jp";
            case 2:
                return "card_desc_en";
            default:
                return string.Empty;
        }
    }

    public string GetSkillNamePath()
    {
        int currentLanguage = GetCurrentLanguage();

        switch (currentLanguage)
        {
            case 0:
                return "skill_name_en";
            case 1:
                return "skill_name_jp";
            case 2:
                return "skill_name_en";
            default:
                return string.Empty;
        }
    }

    public string GetSkillDescriptionPath()
    {
        int currentLanguage = GetCurrentLanguage();

        switch (currentLanguage)
        {
            case 0:
                return "skill_desc_en";
            case 1:
                return "skill_desc_jp";
            case 2:
                return "skill_desc_en";
            default:
                return string.Empty;
        }
    }

    public string GetTermsPath()
    {
        int currentLanguage = GetCurrentLanguage();

        // Unlike the field-name helpers, German gets its own terms resource here.
        switch (currentLanguage)
        {
            case 0:
                return "Localization/en/Terms_en";
            case 1:
                return "Localization/jp/Terms_jp";
            case 2:
                return "Localization/de/Terms_de";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// English is 0, Japanese 1, German 2; any other language also returns 0.
    /// </summary>
    public int GetCurrentLanguage()
    {
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
            return 0;
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
            return 1;
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German)
            return 2;

        return 0;
    }
}
