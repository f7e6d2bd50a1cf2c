/*
 * Looks up sprites by name from two sources. The first is the Inspector arrays, merged at Start
 * into one name-keyed list. The second is asset bundles, each turned by CreateSpriteListFromBundle
 * into a name-to-sprite dictionary stored under its bundle name. The string GetSprite overloads
 * search these and return null when nothing matches, and the SpriteBundleName overload maps each
 * enum value to its bundle string. Bundles must be registered before their sprites are requested.
 */
using UnityEngine;
using System.Collections.Generic;

public class all_SpriteLoader : MonoBehaviour
{

	public Sprite[] Numbers;
	public Sprite[] Skills;
	public Sprite[] Battle;

	/// <summary>
	/// A list rather than a dictionary, so duplicate names are kept; it stays empty until Start
	/// runs.
	/// </summary>
	private List<KeyValuePair<string, Sprite>> SpriteMasterList = new List<KeyValuePair<string, Sprite>> ();

    public static all_SpriteLoader SpriteLoader { get; private set; }

    void Awake ()
    {
        if(SpriteLoader != null && SpriteLoader != this)
        {
            Destroy(gameObject);
            return;
        }

        SpriteLoader = this;

        DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < Numbers.Length; i++) {
			SpriteMasterList.Add (new KeyValuePair<string, Sprite> (Numbers [i].name, Numbers [i]));
		}
		for (int i = 0; i < Skills.Length; i++) {
			SpriteMasterList.Add (new KeyValuePair<string, Sprite> (Skills [i].name, Skills [i]));
		}
		for (int i = 0; i < Battle.Length; i++) {
			SpriteMasterList.Add (new KeyValuePair<string, Sprite> (Battle [i].name, Battle [i]));
		}
	}

    public Sprite GetSprite (string spritename)
	{
		Sprite Answer = null;

		// The loop does not stop at a match, so the last entry with that name wins.
		foreach (KeyValuePair < string, Sprite> k in SpriteMasterList) {
			if (k.Key == spritename) {
				Answer = k.Value;
			}
		}
		return Answer;
	}


    private List<KeyValuePair<string, Dictionary<string, Sprite>>> spriteList = new List<KeyValuePair<string, Dictionary<string, Sprite>>>();



    public void CreateSpriteListFromBundle(AssetBundle bundle, string bundleName)
    {
        Debug.Log(bundle);
        Debug.Log(bundle.name);

        Object[] loadedObject = bundle.LoadAllAssets();

        Dictionary<string, Sprite> tempDict = new Dictionary<string, Sprite>();
        int offset = 0;
        // LoadAllAssets must return at least one asset, since index 0 is read. Keys come from
        // Object.ToString, which gives "name (UnityEngine.Sprite)"; a repeated name makes
        // Dictionary.Add throw.
        if(loadedObject[0].GetType() == typeof(Texture2D))
        {
            offset = 1;
        }
        else
        {
            offset = 0;
        }

        for(int i = offset; i < loadedObject.Length; ++i)
        {
            // sprite bundles automatically come with an atlas texture.
            if (loadedObject[i].GetType() != typeof(Texture2D))
            {
                tempDict.Add(loadedObject[i].ToString(), (Sprite)loadedObject[i]);
            }

        }
        spriteList.Add(new KeyValuePair<string, Dictionary<string, Sprite>>(bundleName, tempDict));
        // Unload(false) frees the bundle but leaves the loaded sprites usable.
        bundle.Unload(false);
    }

    public Sprite GetSprite(string assetBundleName, string spriteName)
	{
		Sprite Answer = null;
        // The suffix matches the ToString keys built in CreateSpriteListFromBundle, so callers
        // pass the plain sprite name.
        spriteName += " (UnityEngine.Sprite)";
        for (int i = 0; i < spriteList.Count; i++)
        {
            if(spriteList[i].Key == assetBundleName)
            {
                // Every entry with the bundle name is checked, and a failed TryGetValue resets
                // Answer to null. So when a bundle name is registered twice, the last entry
                // decides the result.
                if(spriteList[i].Value.TryGetValue(spriteName, out Answer) == false)
                {
                    if (all_GameSettings.GameSettings.debug)
                    {
                        Debug.Log("Couldn't find \"" + spriteName + "\" in asset bundle \"" + assetBundleName);
                    }
                }
            }
        }
		return Answer;
	}

    public Sprite GetSprite(SpriteBundleName assetBundleName, string spriteName)
    {
        Sprite Answer = null;
        // Enum values not listed return null.
        switch (assetBundleName)
        {
            case SpriteBundleName.battlefield2:
                Answer = GetSprite("battlefield2", spriteName);
                break;
            case SpriteBundleName.cardframes:
                Answer = GetSprite("cardframes", spriteName);
                break;
            case SpriteBundleName.cardpictures:
                Answer = GetSprite("cardpictures", spriteName);
                break;
            case SpriteBundleName.icons:
                Answer = GetSprite("icons", spriteName);
                break;
            case SpriteBundleName.numbers:
                Answer = GetSprite("numbers", spriteName);
                break;
            case SpriteBundleName.skills:
                Answer = GetSprite("skills", spriteName);
                break;
            case SpriteBundleName.charactersprites:
                Answer = GetSprite("charactersprites", spriteName);
                break;
            case SpriteBundleName.backgroundsprites:
                Answer = GetSprite("backgroundsprites", spriteName);
                break;
        }
        return Answer;
    }
}
