using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton that keeps the prefabs taken from downloaded "Prefab" asset bundles, one name-keyed
/// dictionary per bundle, the way all_SpriteLoader keeps the sprites of "Sprite" bundles.
/// </summary>
public class PrefabManager : MonoBehaviour
{
	public static PrefabManager manager { get; private set; }

	private List<KeyValuePair<string, Dictionary<string, GameObject>>> prefabList = new List<KeyValuePair<string, Dictionary<string, GameObject>>>();

	void Awake()
	{
		if (manager != null && manager != this)
		{
			Destroy(gameObject);
			return;
		}

		manager = this;

		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Takes every GameObject of the bundle, keyed by prefab name, and files them under
	/// bundleName. Other asset types in the bundle are skipped. When two prefabs share a name the
	/// later one is kept. Unload(false) then drops the bundle but keeps the loaded prefabs alive.
	/// </summary>
	public void CreatePrefabListFromBundle(AssetBundle bundle, string bundleName)
	{
		GameObject[] loadedPrefabs = bundle.LoadAllAssets<GameObject>();

		Dictionary<string, GameObject> tempDict = new Dictionary<string, GameObject>();
		for (int i = 0; i < loadedPrefabs.Length; ++i)
		{
			tempDict[loadedPrefabs[i].name] = loadedPrefabs[i];
		}

		prefabList.Add(new KeyValuePair<string, Dictionary<string, GameObject>>(bundleName, tempDict));

		if (all_GameSettings.GameSettings.debug)
		{
			Debug.Log("Loaded " + tempDict.Count + " prefabs from asset bundle \"" + bundleName + "\"");
		}

		bundle.Unload(false);
	}
}
