using UnityEngine;

/// <summary>
/// Singleton that loads every localized text file once and survives scene loads; lookups index the
/// loaded line arrays by line number.
/// </summary>
public class all_LocalizationController : MonoBehaviour
{
	public bool databaseText = false;

	private string[] englishText;
	private string[] japaneseText;
  private string[] germanText;
  private string[] englishTutText;
  private string[] japaneseTutText;
  private string[] germanTutText;
  private string[] englishChatText;
  private string[] japaneseChatText;
  private string[] germanChatText;

	private Language CurrentLanguage;
	private SettingData settingdata = new SettingData();

	public static all_LocalizationController Localizationcontroller { get; private set; }

	void Awake ()
	{
		// A duplicate instance destroys its own object and leaves the kept one in place.
		if (Localizationcontroller != null && Localizationcontroller != this) {
			Destroy (gameObject);
			return;
		}

		Localizationcontroller = this;
		DontDestroyOnLoad (gameObject);

		// Loaded here, so texts that localize in their own Awake or OnEnable find the lines.
		LocalizefromLocalText ();
	}

	// Use this for initialization
	void Start ()
	{
    if (Application.systemLanguage == SystemLanguage.English)
    {
      CurrentLanguage = Language.English;
    }
    else if (Application.systemLanguage == SystemLanguage.Japanese)
    {
      CurrentLanguage = Language.English;
    }
    else if (Application.systemLanguage == SystemLanguage.German)
    {
      CurrentLanguage = Language.English;
    }
    else
      CurrentLanguage = Language.English;


		// Saved settings are loaded after the system-language choice so a stored language
		// overrides it.
		settingdata = all_GameSaveController.GameSavemanager.LoadSettingData ();
		if (settingdata.CurrentLanguage != Language.Invalid) {
			CurrentLanguage = settingdata.CurrentLanguage;
		}
	}

	public Language GetCurrentLanguage ()
	{
		return CurrentLanguage;
	}

	/// <summary>
	/// The value is cast straight to Language with no range check; tagged sprites and texts are
	/// refreshed, then the choice is saved.
	/// </summary>
	public void SetCurrentLanguage (int value)
	{
		CurrentLanguage = (Language)value;

		if (GameObject.FindGameObjectsWithTag ("LocalizeSprite").Length > 0) {
			GameObject[] objs = GameObject.FindGameObjectsWithTag ("LocalizeSprite");

			foreach (GameObject Sprite in objs) {
				Sprite.GetComponent<all_LocalizeTextSprite> ().SpriteChange ();
			}
		}

		foreach (GameObject gmObj in GameObject.FindGameObjectsWithTag("LocalizeText"))
		 {
            gmObj.GetComponent<all_LocalizeTextSprite>().TextChange();
		 }	

		// Read back first, so the volumes all_GameSettings saved meanwhile are kept.
		settingdata = all_GameSaveController.GameSavemanager.LoadSettingData ();
		settingdata.CurrentLanguage = CurrentLanguage;
		all_GameSaveController.GameSavemanager.SaveSettingData (settingdata);
	}

	/// <summary>
	/// Strips everything up to and including the first ';' from the stored line, which stays as it
	/// is, so repeated calls return the same text. A line with no ';' gives IndexOf -1 and is
	/// returned whole.
	/// </summary>
	public string GetJpText (int value)
	{
		int index = japaneseText [value].IndexOf (';');
		return japaneseText [value].Remove (0, (index + 1));
	}

	public string GetEnText (int value)
	{
        int index = englishText [value].IndexOf (';');
            return englishText [value].Remove (0, (index + 1));
        }
        public string GetDeText(int value)
        {
            // German lines are cut at ':' rather than ';'.
            int index = germanText [value].IndexOf (':');
            return germanText [value].Remove (0, (index + 1));
        }

	/// <summary>
	/// Like the Get*Text methods this does not modify the stored line, so repeated calls return
	/// the same text. Example: "12;Start" gives "Start".
	/// </summary>
	public string GetText (int value, TextType Text)
	{
		string key = getTextType (CurrentLanguage, value, Text);
		int index = key.IndexOf (';');
        key = key.Remove (0, (index + 1));
		return key;
	}

	/// <summary>
	/// Each file is split on '\n' only, so a file saved with CRLF endings keeps a trailing '\r' on
	/// every line. Line index equals the numeric key.
	/// </summary>
	private void LocalizefromLocalText ()
	{
		TextAsset txtAsset = (TextAsset)Resources.Load ("Localization/en/Localization_en");
		englishText = txtAsset.ToString ().Split ('\n');

		txtAsset = (TextAsset)Resources.Load ("Localization/jp/Localization_jp");
		japaneseText = txtAsset.ToString ().Split ('\n');

        txtAsset = (TextAsset)Resources.Load ("Localization/de/Localization_de");
        germanText = txtAsset.ToString ().Split ('\n');

        txtAsset = (TextAsset)Resources.Load ("Localization/en/Tutorial_battle_en");
        englishTutText = txtAsset.ToString().Split('\n');

        txtAsset = (TextAsset)Resources.Load("Localization/jp/Tutorial_battle_jp");
        japaneseTutText = txtAsset.ToString().Split('\n');

        txtAsset = (TextAsset)Resources.Load("Localization/de/Tutorial_battle_de");
        germanTutText = txtAsset.ToString().Split('\n');

        txtAsset = (TextAsset)Resources.Load ("Localization/en/Chat_en");
        englishChatText = txtAsset.ToString().Split('\n');

        txtAsset = (TextAsset)Resources.Load("Localization/jp/Chat_jp");
        japaneseChatText = txtAsset.ToString().Split('\n');

        txtAsset = (TextAsset)Resources.Load("Localization/de/Chat_de");
        germanChatText = txtAsset.ToString().Split('\n');
    }

	/// <summary>
	/// An out-of-range value throws IndexOutOfRangeException; an unknown TextType returns an empty
	/// string and an unknown language returns "none".
	/// </summary>
	private string getTextType(Language currentLang, int value, TextType Type)
    {
        string key = string.Empty;
        switch (currentLang)
		{
		case Language.English:
			if (Type == TextType.Default) {
				key = englishText [value];
			} else if (Type == TextType.BattleTutorial) {
				key = englishTutText [value];
			} else if (Type == TextType.Chat) {
                key = englishChatText[value];
            }
			return key;
		case Language.Japanese:
			if (Type == TextType.Default) {
				key = japaneseText [value];
			} else if (Type == TextType.BattleTutorial) {
				key = japaneseTutText [value];
			} else if (Type == TextType.Chat) {
                key = japaneseChatText[value];
            }
			return key;
			case Language.German:
			if (Type == TextType.Default) {
				key = germanText [value];
			} else if (Type == TextType.BattleTutorial) {
				key = germanTutText [value];
			} else if (Type == TextType.Chat) {
                key = germanChatText[value];
            }
			return key;
		default:
			return "none";
		}
	}
}
