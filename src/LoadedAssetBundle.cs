/*
 * Holds a loaded Unity AssetBundle with its bundle metadata and a reference count starting at
 * zero.
 */
using UnityEngine;

public class LoadedAssetBundle
{
    public BundleInfoItem info;
    public AssetBundle assetBundle;
    public int referencedCount;

    public LoadedAssetBundle(AssetBundle bundle = null)
    {
        // A null bundle leaves the defaults: no bundle and a count of zero.
        if (bundle != null)
        {
            assetBundle = bundle;
            referencedCount = 0;
        }
    }
}
