/*
 * Fetches asset bundle info from the provider, then the bundle manifest, then each missing bundle,
 * caching downloads under the server's version code. StartAssetBundleManifest must finish first,
 * because its coroutines store the version and URLs and the manifest callback fills the bundle
 * list that StartAssetBundleDownload walks. Results arrive through callbacks, with 0 for success
 * and 1 for failure. Progress is written into the first slot of float arrays the caller owns, so
 * the caller can poll them while the coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Torus
{
    public class DownloadAssetBundle : MonoBehaviour
    {
        public string BundleBaseURL;
        public string BundleManifestURL;
        JSONObject mAllBundleJsonArr = null;

        int mAssetBundleVersion;

        /// <summary>
        /// progress is optional, and when it is given only index 0 is written.
        /// </summary>
        public void StartAssetBundleManifest(Action<int> result, float[] progress = null)
        {
            StartCoroutine(GetAssetBundleInfo(0, result, progress));
        }

        private IEnumerator GetAssetBundleInfo(int retry, Action<int> result, float[] progress = null)
        {
            // retry counts failed attempts, so attempts 0 through 10 make 11 requests in all and
            // the twelfth call reports failure.
            if (retry > 10)
            {
                if (result != null)
                    result(1);
                yield break;
            }

            var url = string.Format("{0}/{1}", SaveDataManager.getInstance().BaseProviderUrl, "assetbundle");
                
            
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                yield return webRequest.SendWebRequest();

                if (webRequest.isHttpError || webRequest.isNetworkError)
                {
                    Debug.Log(webRequest.error);
                    // Retrying by yielding the nested coroutine keeps this request open until the
                    // retry chain ends.
                    yield return GetAssetBundleInfo(retry + 1, result, progress);
                }
                else
                {
                    Debug.Log(webRequest.downloadHandler.text);
                    JObject jobj = JObject.Parse(webRequest.downloadHandler.text);
                    // Only result_code 20000 counts as success, and any other code fails at once
                    // without a retry.
                    if (jobj["result_code"].Value<int>() == 20000)
                    {
                        JObject content = jobj["result"].Value<JObject>();
                        mAssetBundleVersion = content["assetbundle_version_code"].Value<int>();
                        BundleBaseURL = content["base_url"].Value<string>();
                        BundleManifestURL = content["detail_url"].Value<string>();
                        
                        // Started as a separate coroutine, so this one ends while the manifest
                        // download goes on.
                        StartCoroutine(ManifestDownloadAndCache(0, result, progress));
                    }
                    else
                    {
                        if (result != null)
                            result(1);
                    }
                }    
            }

            
        }

        IEnumerator ManifestDownloadAndCache(int retry, Action<int> result, float[] progress)
        {
            if (retry > 10)
            {
                result(1);
                yield break;
            }

            while (Caching.ready == false)
                yield return null;

            // A manifest the manager already holds counts as success without a new fetch.
            if (AssetsBundleManager.getInstance().bundleManifest == null)
            {
                // Keying the download by the version code reuses a cached copy while the server
                // version is unchanged and downloads again when it changes.
                using (WWW www =
                    WWW.LoadFromCacheOrDownload(string.Format("{0}/{1}", BundleBaseURL, BundleManifestURL),
                        mAssetBundleVersion))
                {
                    www.threadPriority = ThreadPriority.High;
                    while (!www.isDone)
                    {
                        if (progress != null)
                            progress[0] = www.progress;
                        // The 0.02 second wait sets how often progress[0] is refreshed.
                        yield return new WaitForSeconds(0.02f);
                    }

                    if (www.error != null)
                    {
                        yield return ManifestDownloadAndCache(retry + 1, result, progress);
                    }
                    else
                    {
                        // mAllBundleJsonArr is set only through this callback, so DownloadAndCache
                        // finds no list if the manifest was already loaded before this instance
                        // ran.
                        AssetsBundleManager.getInstance()
                            .ManageBundleManifest(delegate(JSONObject bundleNames) { mAllBundleJsonArr = bundleNames; }, www.assetBundle);

                        if (progress != null)
                            progress[0] = 1;

                        result(0);
                    }

                    www.Dispose();
                }
            }
            else
            {
                result(0);
            }
        }


        public void StartAssetBundleDownload(Action<int> result, float[] progress = null,
            float[] totalprogress = null)
        {
            StartCoroutine(DownloadAndCache(result, progress, totalprogress));
        }

        IEnumerator DownloadAndCache(Action<int> result, float[] progress, float[] totalprogress)
        {
            while (Caching.ready == false)
                yield return null;

            // With no bundle list nothing is downloaded and success is still reported.
            if (mAllBundleJsonArr != null)
            {
                int resultCode = 0;
                for (int i = 0; i < mAllBundleJsonArr.Count; i++)
                {
                    // Bundles the manager already holds are skipped and count as done.
                    if (AssetsBundleManager.getInstance().isHasBundle(mAllBundleJsonArr[i].str) == false)
                    {
                        using (WWW www =
                            WWW.LoadFromCacheOrDownload(string.Format("{0}/{1}", BundleBaseURL, mAllBundleJsonArr[i].str),
                                mAssetBundleVersion))
                        {
                            www.threadPriority = ThreadPriority.High;
                            while (!www.isDone)
                            {
                                if (progress != null)
                                    progress[0] = www.progress;
                                yield return new WaitForSeconds(0.02f);
                            }


                            if (www.error != null)
                            {
                                Debug.Log("WWW 다운로드에 에러가 생겼습니다.:" + www.error);
                                resultCode = 1;
                                // The first failed bundle stops the loop, so later bundles are not
                                // tried and the result is 1.
                                break;
                            }
                            else
                            {
                                AssetsBundleManager.getInstance()
                                    .AddBundle(mAllBundleJsonArr[i].str, www.assetBundle);
                                AssetsBundleManager.getInstance().PrintDownloadedAssets();
                                AssetsBundleManager.getInstance().ManageBundleMap(mAllBundleJsonArr[i].str);

                                if (progress != null)
                                    progress[0] = 1;

                                resultCode = 0;
                            }

                            www.Dispose();
                        }
                    }
                    else
                    {
                        resultCode = 0;
                    }

                    // For example, with 4 bundles, finishing index 1 writes 2/4 = 0.5.
                    if (totalprogress != null)
                    {
                        // The share of bundles done so far, bundle i included.
                        totalprogress[0] = (i + 1) / (float) mAllBundleJsonArr.Count;
                    }
                }

                // This is set to 1 even after a failed bundle breaks the loop, so this value alone
                // does not show success.
                if (totalprogress != null)
                    totalprogress[0] = 1;

                result(resultCode);
            }
            else
            {
                result(0);
            }
        }
    }
}
