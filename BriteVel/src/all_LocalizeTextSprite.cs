/*
 * Puts localized content on one UI object. With spriteLoad set, it loads a per-language sprite
 * from Resources into the Image; otherwise it reads a line from all_LocalizationController by the
 * numeric Key and writes it into the Text. Localize runs in Awake and again in each OnEnable. It
 * also tags the object so the controller's SetCurrentLanguage can find it and call SpriteChange or
 * TextChange after a language switch. Optional font swapping and a '|' line break are applied to
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class all_LocalizeTextSprite : MonoBehaviour
{
    public string Key;

    private Text GameText;
    private Image GameSprite;
    public bool databaseText;
    public bool spriteLoad;
    private string englishText;
    private string japaneseText;
    public bool useFont;
    public bool split;
    public Font japaneseFont;
    public Font englishFont;

    /// <summary>
    /// When useFont is set, any font left empty in the Inspector falls back to the built-in Arial,
    /// so ChangeFont never assigns null.
    /// </summary>
    private void Awake()
    {
        if (useFont)
        {
            if (japaneseFont == null)
            {
                japaneseFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            }
            if (englishFont == null)
            {
                englishFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
            }
        }
        Localize();
    }

    private void OnEnable()
    {
        Localize();
    }

    public string GetKey()
    {
        return Key;
    }

    public void SetEnText(string value)
    {
        englishText = value;
    }

    public void SetJpText(string value)
    {
        japaneseText = value;
    }

    public void SpriteChange()
    {
        LocalizeSprite();
    }

    public void TextChange()
    {
        if ( useFont)
        {
            ChangeFont();
        }
        
        LocalizeText();
    }

    /// <summary>
    /// Key is a line index for text, or the name stem for sprites; after it changes, the content is
    /// rebuilt at once.
    /// </summary>
    public void SetText(string value)
    {
        Key = value;
        Localize();
    }

    private void LocalizeText()
    {
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            GameText.text = all_LocalizationController.Localizationcontroller.GetEnText(System.Convert.ToInt32(Key));
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
        {
            GameText.text = all_LocalizationController.Localizationcontroller.GetJpText(System.Convert.ToInt32(Key));
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German)
        {
            GameText.text = all_LocalizationController.Localizationcontroller.GetDeText(System.Convert.ToInt32(Key));
        }

        if (split)
        {
            CheckLength();
        }
    }

    /// <summary>
    /// Runs the same language lookup and split as the parameterless overload.
    /// </summary>
    private void LocalizeText(bool Database)
    {
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            GameText.text = all_LocalizationController.Localizationcontroller.GetEnText(System.Convert.ToInt32(Key));
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
        {
            GameText.text = all_LocalizationController.Localizationcontroller.GetJpText(System.Convert.ToInt32(Key));
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German)
        {
            GameText.text = all_LocalizationController.Localizationcontroller.GetDeText(System.Convert.ToInt32(Key));
        }

        if (split)
        {
            CheckLength();
        }
    }

    /// <summary>
    /// Sprites are loaded from Localization/Sprites/&lt;lang&gt;/&lt;Key&gt;_&lt;lang&gt;, and
    /// German uses the English path. A missing asset makes Resources.Load return null, which leaves
    /// the Image with no sprite.
    /// </summary>
    private void LocalizeSprite()
    {
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            GameSprite.sprite = (Sprite)Resources.Load("Localization/Sprites/en/" + Key + "_en", typeof(Sprite));
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
        {
            GameSprite.sprite = (Sprite)Resources.Load("Localization/Sprites/jp/" + Key + "_jp", typeof(Sprite));
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German)
        {
            GameSprite.sprite = (Sprite)Resources.Load("Localization/Sprites/en/" + Key + "_en", typeof(Sprite));
        }
    }

    /// <summary>
    /// German and any other language keep whatever font the Text already has.
    /// </summary>
    private void ChangeFont()
    {
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            GameText.font = englishFont;
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
        {
            GameText.font = japaneseFont;
        }
    }

    /// <summary>
    /// Replaces only the first '|' with a newline, and only when it is not the first character.
    /// Example: "Hello|World" gives index 5, then "Hello" and "World", then "Hello\nWorld"; a
    /// second '|' would stay as it is.
    /// </summary>
    private void CheckLength()
    {  
        if (GameText.text.IndexOf('|') > 0)
        {
            var _indexer = GameText.text.IndexOf('|');
            var _firstInString =GameText.text.Remove (_indexer, GameText.text.Length - _indexer);
            var _nextInString = GameText.text.Remove (0, _indexer + 1);
            GameText.text = _firstInString + "\n" + _nextInString;
        }
    }

    private void Localize()
	{
        // The tag set in each branch is how the controller's SetCurrentLanguage finds this object
        // to refresh it: sprite objects get LocalizeSprite and text objects get LocalizeText.
        if (spriteLoad)
        {
            GameSprite = GetComponent<Image>();
            LocalizeSprite ();
            GameSprite.gameObject.tag = "LocalizeSprite";
        }
        else
        {
            GameText = GetComponent<Text>();
            GameText.gameObject.tag = "LocalizeText";
            if (useFont)
            {
                ChangeFont();
            }
            if (databaseText)
            {
                LocalizeText(databaseText);
            }
            else
            {		
			    LocalizeText();
            }
        }
    }
}
