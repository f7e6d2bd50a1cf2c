/*
 * Holds a serializable list of string keys paired with integer versions.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct AssetBundleVersions
{
	public List<KeyValuePair<string, int>> assetBundleVersions;
}
