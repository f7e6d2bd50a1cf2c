/*
 * Instantiates an asset from a bundle and remembers that asset's name after the first use.
 */
using UnityEngine;

public class AssetBundleObject : MonoBehaviour
{
    #region Public Variables

    public int bundleVersion;
    public string bundleDlLink = string.Empty;

    #endregion

    #region Private Variables

    private string bundleName = string.Empty;

    #endregion

    #region Unity Methods

    void Start()
    {

    }

    #endregion

    #region Private Methods

    private void AssignAssetBundle(AssetBundle bundle)
    {
        // With no stored name, the main asset is used and its name kept. Later calls load that
        // name, then unload the bundle with false so loaded assets stay alive.
        if(bundleName == string.Empty)
        {
            Instantiate(bundle.mainAsset);
            bundleName = bundle.mainAsset.name;
        }
        else
        {
            Instantiate(bundle.LoadAsset(bundleName));
            bundle.Unload(false);
        }
    }

    #endregion
}
