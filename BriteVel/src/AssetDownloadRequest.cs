/// <summary>
/// Immutable description of one bundle to fetch. The constructor takes link first, then version,
/// name, type and ID, an order unlike the fields', so callers must pass arguments in that order.
/// </summary>
public struct AssetDownloadRequest
{
    private string _assetBundleName;
    private int _version;
    private string _link;
    private int _bundleID;
    private string _bundleType;

    public AssetDownloadRequest(string link, int version, string assetBundleName, string bundleType, int bundleID)
    {
        _assetBundleName = assetBundleName;
        _version = version;
        _link = link;
        _bundleID = bundleID;
        _bundleType = bundleType;
    }

    public string assetBundleName { get { return _assetBundleName; } }

    public int version { get { return _version; } }

    public string link { get { return _link; } }

    public int bundleID { get { return _bundleID; } }

    public string bundleType { get { return _bundleType; } }
}
