using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the downloaded asset bundles: the manifest, each bundle by name, and which bundle each
/// asset lives in.
/// </summary>
public class AssetsBundleManager
{
    private static AssetsBundleManager mInstance;

    public static AssetsBundleManager getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new AssetsBundleManager();
        }
        return mInstance;
    }

    public AssetBundleManifest bundleManifest;

    private Dictionary<string, AssetBundle> mBundleDic;

    private Dictionary<string, string> mBundleMap;

    public void Init()
    {
        if (mBundleDic == null)
        {
            mBundleDic = new Dictionary<string, AssetBundle>();
            mBundleMap = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Keeps the manifest read out of the manifest bundle and hands over the names of all bundles
    /// at once.
    /// </summary>
    public void ManageBundleManifest(Action<JSONObject> result, AssetBundle manifestBundle)
    {
        bundleManifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

        JSONObject bundleNames = JSONObject.arr;
        foreach (string name in bundleManifest.GetAllAssetBundles())
        {
            bundleNames.Add(name);
        }
        result(bundleNames);
    }

    public bool isHasBundle(string name)
    {
        return mBundleDic.ContainsKey(name);
    }

    public void AddBundle(string name, AssetBundle bundle)
    {
        mBundleDic[name] = bundle;
    }

    public void PrintDownloadedAssets()
    {
        foreach (KeyValuePair<string, AssetBundle> bundle in mBundleDic)
        {
            Debug.Log(bundle.Key + " : " + string.Join(", ", bundle.Value.GetAllAssetNames()));
        }
    }

    /// <summary>
    /// Records which bundle each asset of the named bundle lives in.
    /// </summary>
    public void ManageBundleMap(string name)
    {
        foreach (string asset in mBundleDic[name].GetAllAssetNames())
        {
            mBundleMap[asset] = name;
        }
    }
}
