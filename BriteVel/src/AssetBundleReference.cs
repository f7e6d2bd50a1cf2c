/*
 * Read-only record linking a loaded AssetBundle to the version, link and type of the request that
 * produced it. AssetBundleManager creates one for each bundle it loads and keeps it in its
 * container.
 */
using UnityEngine;

public class AssetBundleReference
{
    #region Private Variables

    private AssetBundle _assetBundle;
    private int _version;
    private string _dlLink;
    private string _bundleType;

    #endregion

    #region Constructors

    public AssetBundleReference(AssetBundle assetBundle, int version, string dlLink, string bundleType)
    {
        _assetBundle = assetBundle;
        _version = version;
        _dlLink = dlLink;
        _bundleType = bundleType;
    }

    #endregion

    #region Public Properites

    public AssetBundle assetBundle { get { return _assetBundle; } }
    public int version { get { return _version; }}
    public string dlLink { get { return _dlLink; } }
    public string bundleType { get { return _bundleType; } }

    #endregion
}
