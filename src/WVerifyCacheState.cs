/*
 * Runs as a game state that checks and fills Unity's asset bundle cache, first from the bundles
 * shipped with the app and then from a remote server, while exposing a status string and a
 * progress fraction to the panel it opens. Enter parses the app version and starts the first step.
 * Each later DoUpdate polls the WWW requests in _inChachingWWWList and, once a step's requests
 * have all finished, calls the next Cache method or sets _checkState directly. The order is pack
 * version info, pack manifests and pack bundles, then remote version info, remote manifests and
 * remote bundles; a version mismatch or an unmet network setting jumps ahead to the remote step or
 * to Complete. Manifest loads are keyed by a counter persisted in PlayerPrefs, and in Force update
 * mode an incomplete remote pass waits five seconds and retries from the remote manifests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class WVerifyCacheState : WGameState
{
    /// <summary>
    /// Steps of the check in the order DoUpdate normally walks them; ReCacheRemote is reached only
    /// in Force update mode after an incomplete remote pass, and Complete ends the check.
    /// </summary>
    private enum ECheckState
    {
        CachingPackVersionInfo,
        CachingPackManifest,
        CachingPackAssets,
        CachingRemoteVersionInfo,
        CachingRemoteManifest,
        CachingRemoteAssets,
        ReCacheRemote,
        Complete
    }

    /// <summary>
    /// Manifest version counter read from PlayerPrefs in Enter. It is incremented and written back
    /// before each manifest load, so a stored 7 gives pack manifests version 8 and remote manifests
    /// version 9. LoadFromCacheOrDownload receives that number, so a manifest cached under an older
    /// number is not returned again.
    /// </summary>
    private int _pre_manifest_version_code;

    /// <summary>
    /// Set when at least one pack bundle was not yet in the cache and had to be loaded. Together
    /// with the PlayerPrefs key check, it decides whether the pack pass stores the valid manifest
    /// code.
    /// </summary>
    private bool _hasNewAssetCacheFromPack;

    /// <summary>
    /// Five-second delay for ReCacheRemote. It is created lazily on the first frame of that step
    /// and set back to null when it fires, so each retry gets a fresh timer.
    /// </summary>
    private WTimer _reCacheRemoteTimer;

    /// <summary>
    /// Current step; the Cache methods set it when they start their requests, and DoUpdate sets it
    /// directly for the bundle, retry and Complete steps.
    /// </summary>
    private WVerifyCacheState.ECheckState _checkState;

    private DateTime _verifyStartDT;

    /// <summary>
    /// Number of requests or bundles counted for the current step; zero makes
    /// currentCheckStateProgress report 1.
    /// </summary>
    private float _currentCheckTotalProgress;

    /// <summary>
    /// Count of the current step's requests that have finished, whatever their outcome.
    /// </summary>
    private float _currentCheckLoadedProgress;

    private float _currentCheckInLoadingProgress;

    /// <summary>
    /// Numeric parts of Application.version, e.g. "1.2.5" gives [1, 2, 5]. The list is emptied if
    /// any part is not an integer. An empty list makes every minimum version check fail, because
    /// splitting any string yields at least one part.
    /// </summary>
    private List<int> _currentPackVersionCodes = new List<int>();

    /// <summary>
    /// Starts true and turns false on any failed pack manifest or pack bundle request; it only
    /// leads to an error log after the pack pass.
    /// </summary>
    private bool _isFullAssetInPack = true;

    /// <summary>
    /// Reset to true by each CacheRemoteManifest call and cleared by any failed remote manifest or
    /// bundle. After the remote bundles it decides whether the counter is saved, the check simply
    /// completes, or a retry starts.
    /// </summary>
    private bool _isFullUpdateFromRemote = true;

    /// <summary>
    /// Version info per project from the pack; a null value records a project whose info could not
    /// be read, which rejects the whole pack.
    /// </summary>
    private Dictionary<EResourcesProject, AssetsVersionInfo> _packProject2VersionInfo = new Dictionary<EResourcesProject, AssetsVersionInfo>();

    /// <summary>
    /// Lets a finished pack request be filed under its project; entries are removed as requests
    /// finish, and the map is cleared before each pack step starts.
    /// </summary>
    private Dictionary<WWW, EResourcesProject> _packWWW2ProjectDict = new Dictionary<WWW, EResourcesProject>();

    /// <summary>
    /// Pack manifest per project, holding only the projects whose manifest loaded; its enumeration
    /// order decides which project's bundles are queued first.
    /// </summary>
    private Dictionary<EResourcesProject, AssetBundleManifest> _packProject2ManifestDict = new Dictionary<EResourcesProject, AssetBundleManifest>();

    /// <summary>
    /// Remote version info per project; a null value marks a project whose response held no
    /// readable info.
    /// </summary>
    private Dictionary<EResourcesProject, AssetsVersionInfo> _remoteProject2VersionInfo = new Dictionary<EResourcesProject, AssetsVersionInfo>();

    /// <summary>
    /// Request-to-project map for the remote steps, used and emptied the same way as the pack map.
    /// </summary>
    private Dictionary<WWW, EResourcesProject> _remoteWWW2ProjectDict = new Dictionary<WWW, EResourcesProject>();

    /// <summary>
    /// Remote manifests per project, cleared at the start of every remote manifest attempt so a
    /// retry starts from an empty set.
    /// </summary>
    private Dictionary<EResourcesProject, AssetBundleManifest> _remoteProject2ManifestDict = new Dictionary<EResourcesProject, AssetBundleManifest>();

    /// <summary>
    /// Bundle names still to be queued, keyed by manifest. A manifest's entry is removed as soon as
    /// its list empties, so a count of zero means every name has been taken.
    /// </summary>
    private Dictionary<AssetBundleManifest, List<string>> _allWaitingCacheBundleDict = new Dictionary<AssetBundleManifest, List<string>>();

    /// <summary>
    /// Requests in flight for whichever step is active. Every step removes its finished entries,
    /// and each Cache method clears the list before adding its own requests.
    /// </summary>
    private List<WWW> _inChachingWWWList = new List<WWW>();

    /// <summary>
    /// Status text read through currentCheckStateDes; each step overwrites it.
    /// </summary>
    private string _currentCheckStateDes = "开始验证资源信息……";

    public string currentCheckStateDes
    {
        get
        {
            return this._currentCheckStateDes;
        }
    }

    /// <summary>
    /// Fraction of the current step that is done: finished items plus the partial progress of
    /// running ones, divided by the total. With a total of 4, two finished and one at 0.5, it
    /// returns (0.5 + 2) / 4 = 0.625. A zero total returns 1 instead of dividing by zero, so the
    /// waiting retry step shows a full bar.
    /// </summary>
    public float currentCheckStateProgress
    {
        get
        {
            if (this._currentCheckTotalProgress == 0f)
            {
                return 1f;
            }
            return (this._currentCheckInLoadingProgress + this._currentCheckLoadedProgress) / this._currentCheckTotalProgress;
        }
    }

    public WVerifyCacheState(WGameMachine machine) : base(machine)
    {
    }

    /// <summary>
    /// Opens the verify panel, records the start time for the final duration log, parses the app
    /// version, loads the manifest counter and starts the first step. None of this happens if the
    /// base Enter refuses.
    /// </summary>
    public override bool Enter(WState preState, StateArgs stateArgs)
    {
        if (base.Enter(preState, stateArgs))
        {
            WEntry.instance.GetManager<WUIManager>().OpenPanel<WVerifyCachePanel>(true, null, new object[0]);
            this._verifyStartDT = DateTime.Now;
            string version = Application.version;
            // Each dot-separated part is parsed in turn; the first non-numeric part discards all
            // parts, so no partial version takes part in the comparisons.
            string[] versionParts = version.Split(new char[]
            {
                '.'
            });
            int code;
            for (int i = 0; i < versionParts.Length; i++)
            {
                string s = versionParts[i];
                if (int.TryParse(s, out code))
                {
                    this._currentPackVersionCodes.Add(code);
                }
                else
                {
                    this._currentPackVersionCodes.Clear();
                    break;
                }
            }
            // An empty list is only logged here; the later support checks then reject both the
            // pack and the remote data.
            if (this._currentPackVersionCodes.Count == 0)
            {
                Debug.LogError("当前游戏版本名 " + version + " 无法执行版本比较!");
            }
            // Defaults to 0 when the key has never been written, so the first pack manifest load
            // uses version 1.
            this._pre_manifest_version_code = PlayerPrefs.GetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString(), 0);
            // CachePackVersionInfo starts the requests and sets _checkState, so the first DoUpdate
            // already polls them.
            this.CachePackVersionInfo();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called each frame and runs only the branch for the current step. Every loading branch
    /// follows the same pattern: walk _inChachingWWWList, handle and remove finished requests, sum
    /// the progress of the others, and start the next step once the list is empty.
    /// </summary>
    public override void DoUpdate()
    {
        base.DoUpdate();
        switch (this._checkState)
        {
            case WVerifyCacheState.ECheckState.CachingPackVersionInfo:
                {
                    this._currentCheckInLoadingProgress = 0f;
                    for (int i = 0; i < this._inChachingWWWList.Count; i++)
                    {
                        if (this._inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(this._inChachingWWWList[i].error))
                            {
                                if (this._inChachingWWWList[i].assetBundle != null)
                                {
                                    Debug.Log("缓存内嵌资源版本信息文件成功,url" + this._inChachingWWWList[i].url);
                                    // Assets are read before Unload(false), which frees the bundle
                                    // but leaves already loaded objects usable, so versionInfos[0]
                                    // stays valid after the bundle is released.
                                    AssetsVersionInfo[] versionInfos = this._inChachingWWWList[i].assetBundle.LoadAllAssets<AssetsVersionInfo>();
                                    this._inChachingWWWList[i].assetBundle.Unload(false);
                                    this._inChachingWWWList[i].Dispose();
                                    if (versionInfos == null || versionInfos.Length == 0)
                                    {
                                        Debug.LogError("内嵌资源版本信息读取失败,url " + this._inChachingWWWList[i].url);
                                        // A null value is still added so the support check below
                                        // sees this project and rejects the pack.
                                        this._packProject2VersionInfo.Add(this._packWWW2ProjectDict[this._inChachingWWWList[i]], null);
                                    }
                                    else
                                    {
                                        Debug.Log(string.Concat(new object[]
                                        {
                                            "内嵌资源版本信息 ",
                                            this._packWWW2ProjectDict[this._inChachingWWWList[i]],
                                            " 这套资源支持的最低应用程序版本 ",
                                            versionInfos[0].supportMinVersionCode
                                        }));
                                        // Only the first version info asset in the bundle is kept
                                        // for the project.
                                        this._packProject2VersionInfo.Add(this._packWWW2ProjectDict[this._inChachingWWWList[i]], versionInfos[0]);
                                    }
                                }
                                else
                                {
                                    Debug.LogError("缓存内嵌版本信息文件成功,但是没有有效的Assetbundle,url " + this._inChachingWWWList[i].url);
                                    this._inChachingWWWList[i].Dispose();
                                    this._packProject2VersionInfo.Add(this._packWWW2ProjectDict[this._inChachingWWWList[i]], null);
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存内嵌资源版本信息失败,url " + this._inChachingWWWList[i].url + " error " + this._inChachingWWWList[i].error);
                                this._inChachingWWWList[i].Dispose();
                                this._packProject2VersionInfo.Add(this._packWWW2ProjectDict[this._inChachingWWWList[i]], null);
                            }
                            // Removing the request from both collections and stepping i back keeps
                            // the loop on the element that shifted into slot i. Each finished
                            // request, successful or not, adds one to the loaded count.
                            this._packWWW2ProjectDict.Remove(this._inChachingWWWList[i]);
                            this._inChachingWWWList.RemoveAt(i);
                            i--;
                            this._currentCheckLoadedProgress += 1f;
                        }
                        else
                        {
                            this._currentCheckInLoadingProgress += this._inChachingWWWList[i].progress;
                        }
                    }
                    // All version requests are done. If no project was listed, the dictionary is
                    // empty and the pack counts as supported.
                    if (this._inChachingWWWList.Count == 0)
                    {
                        bool isPackSupported = true;
                        using (Dictionary<EResourcesProject, AssetsVersionInfo>.ValueCollection.Enumerator enumerator = this._packProject2VersionInfo.Values.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                AssetsVersionInfo versionInfo = enumerator.Current;
                                // Once isPackSupported is false, enumeration stops. A single incompatible
                                // or unreadable project rejects the whole pack.
                                if (versionInfo == null || !isPackSupported)
                                {
                                    isPackSupported = false;
                                    break;
                                }
                                string[] minVersionParts = versionInfo.supportMinVersionCode.Split(new char[]
                                {
                                    '.'
                                });
                                // Both the part count and every parsed part must line up with the
                                // app version. The first part that differs decides: a greater
                                // minimum part rejects the pack. Example: a minimum of "1.3.0"
                                // against app "1.2.5" fails on the second part, "1.0.5" passes.
                                if (minVersionParts.Length == this._currentPackVersionCodes.Count)
                                {
                                    // Parsed like the app version: any non-numeric part empties
                                    // the list, which then fails the count check below.
                                    List<int> minVersionCodes = new List<int>();
                                    int code;
                                    for (int j = 0; j < minVersionParts.Length; j++)
                                    {
                                        string s = minVersionParts[j];
                                        if (int.TryParse(s, out code))
                                        {
                                            minVersionCodes.Add(code);
                                        }
                                        else
                                        {
                                            minVersionCodes.Clear();
                                            break;
                                        }
                                    }
                                    if (minVersionCodes.Count == this._currentPackVersionCodes.Count)
                                    {
                                        // Equal parts move the loop on to the next part; if all
                                        // parts are equal, the minimum equals the app version and
                                        // the project passes.
                                        for (int k = 0; k < this._currentPackVersionCodes.Count; k++)
                                        {
                                            if (minVersionCodes[k] < this._currentPackVersionCodes[k])
                                            {
                                                break;
                                            }
                                            if (minVersionCodes[k] > this._currentPackVersionCodes[k])
                                            {
                                                isPackSupported = false;
                                                Debug.LogError("内嵌资源包不支持当前版本应用程序!");
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        isPackSupported = false;
                                        Debug.LogError("内嵌资源包版本号和应用程序版本号规则不匹配!");
                                    }
                                }
                                else
                                {
                                    isPackSupported = false;
                                    Debug.LogError("内嵌资源包版本号和应用程序版本号规则不匹配!");
                                }
                            }
                        }
                        // A supported pack goes on to its manifests; otherwise the pack is skipped
                        // entirely and the remote check starts.
                        if (isPackSupported)
                        {
                            this.CachePackManifest();
                        }
                        else
                        {
                            this.CacheRemoteVersionInfo();
                        }
                    }
                    break;
                }
            case WVerifyCacheState.ECheckState.CachingPackManifest:
                {
                    this._currentCheckInLoadingProgress = 0f;
                    for (int i = 0; i < this._inChachingWWWList.Count; i++)
                    {
                        if (this._inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(this._inChachingWWWList[i].error))
                            {
                                if (this._inChachingWWWList[i].assetBundle != null)
                                {
                                    Debug.Log("缓存内嵌资源配置成功,url " + this._inChachingWWWList[i].url);
                                    // Only the first manifest in the bundle is used for the
                                    // project.
                                    AssetBundleManifest[] manifests = this._inChachingWWWList[i].assetBundle.LoadAllAssets<AssetBundleManifest>();
                                    this._inChachingWWWList[i].assetBundle.Unload(false);
                                    this._inChachingWWWList[i].Dispose();
                                    if (manifests == null || manifests.Length == 0)
                                    {
                                        // A missing manifest leaves this project out of
                                        // _packProject2ManifestDict, so none of its bundles are
                                        // cached from the pack.
                                        this._isFullAssetInPack = false;
                                        Debug.LogError("内置资源配置文件没有有效的Manifest,url " + this._inChachingWWWList[i].url);
                                    }
                                    else
                                    {
                                        this._packProject2ManifestDict.Add(this._packWWW2ProjectDict[this._inChachingWWWList[i]], manifests[0]);
                                    }
                                }
                                else
                                {
                                    this._isFullAssetInPack = false;
                                    Debug.LogError("缓存内嵌资源配置文件成功,但是没有有效的Assetbundle,url " + this._inChachingWWWList[i].url);
                                    this._inChachingWWWList[i].Dispose();
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存内嵌资源配置失败,url " + this._inChachingWWWList[i].url + " error " + this._inChachingWWWList[i].error);
                                this._inChachingWWWList[i].Dispose();
                                this._isFullAssetInPack = false;
                            }
                            this._packWWW2ProjectDict.Remove(this._inChachingWWWList[i]);
                            this._inChachingWWWList.RemoveAt(i);
                            i--;
                            this._currentCheckLoadedProgress += 1f;
                        }
                        else
                        {
                            this._currentCheckInLoadingProgress += this._inChachingWWWList[i].progress;
                        }
                    }
                    // All manifests are handled, so the progress counters restart for the bundle
                    // step. The total becomes the number of bundles across all loaded manifests;
                    // manifests listing 120 and 30 bundles give a total of 150.
                    if (this._inChachingWWWList.Count == 0)
                    {
                        this._currentCheckStateDes = "正在缓存安装包资源……";
                        this._currentCheckTotalProgress = 0f;
                        this._currentCheckLoadedProgress = 0f;
                        this._currentCheckInLoadingProgress = 0f;
                        this._allWaitingCacheBundleDict.Clear();
                        using (Dictionary<EResourcesProject, AssetBundleManifest>.ValueCollection.Enumerator enumerator2 = this._packProject2ManifestDict.Values.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                AssetBundleManifest manifest = enumerator2.Current;
                                // The list built from GetAllAssetBundles is consumed from index 0
                                // by the bundle step.
                                this._allWaitingCacheBundleDict.Add(manifest, WTools.ToDynList<string>(manifest.GetAllAssetBundles()));
                                this._currentCheckTotalProgress += this._allWaitingCacheBundleDict[manifest].Count;
                            }
                        }
                        // The state is switched here directly; the bundle step has no Cache
                        // method.
                        this._checkState = WVerifyCacheState.ECheckState.CachingPackAssets;
                    }
                    break;
                }
            case WVerifyCacheState.ECheckState.CachingPackAssets:
                // Queue refill: it runs only while names remain and stops once
                // ClientConfig.WWW_SYNC_NUM requests are in flight.
                if (this._allWaitingCacheBundleDict.Count != 0)
                {
                    while (this._allWaitingCacheBundleDict.Count != 0 && this._inChachingWWWList.Count < ClientConfig.WWW_SYNC_NUM)
                    {
                        // Each pass over the projects takes the first pending name of each project
                        // that still has names. A bundle already cached under its manifest hash is
                        // dropped without a request, and the pass moves on to the next project. A
                        // bundle that needs loading starts a request and ends the pass, so the
                        // next pass begins again at the first project. When every bundle is
                        // already cached, the whole queue drains in one frame without any request.
                        using (Dictionary<EResourcesProject, AssetBundleManifest>.Enumerator enumerator3 = this._packProject2ManifestDict.GetEnumerator())
                        {
                            while (enumerator3.MoveNext())
                            {
                                KeyValuePair<EResourcesProject, AssetBundleManifest> projectManifest = enumerator3.Current;
                                if (this._allWaitingCacheBundleDict.ContainsKey(projectManifest.Value) && this._allWaitingCacheBundleDict[projectManifest.Value].Count != 0)
                                {
                                    Hash128 assetBundleHash = projectManifest.Value.GetAssetBundleHash(this._allWaitingCacheBundleDict[projectManifest.Value][0]);
                                    // The bundle path is the pack root, the project prefix, "/"
                                    // and the bundle name; only paths containing "http" are
                                    // URI-escaped, so local file paths are passed unchanged.
                                    string bundleUrl = ClientConfig.PACK_ASSET_ROOT_PATH + WTools.GetAssetPathPrefix(projectManifest.Key) + "/" + this._allWaitingCacheBundleDict[projectManifest.Value][0];
                                    if (bundleUrl.Contains("http"))
                                    {
                                        bundleUrl = Uri.EscapeUriString(bundleUrl);
                                    }
                                    // The name is taken off its list before the cache check, so a
                                    // cached bundle is never revisited. An emptied list drops its
                                    // manifest key, and that is what ends the outer loop.
                                    this._allWaitingCacheBundleDict[projectManifest.Value].RemoveAt(0);
                                    if (this._allWaitingCacheBundleDict[projectManifest.Value].Count == 0)
                                    {
                                        this._allWaitingCacheBundleDict.Remove(projectManifest.Value);
                                    }
                                    // Caching.IsVersionCached with the manifest's hash decides
                                    // whether the bundle needs loading; LoadFromCacheOrDownload
                                    // with the same hash then stores it in Unity's cache.
                                    if (!Caching.IsVersionCached(bundleUrl, assetBundleHash))
                                    {
                                        Debug.Log(string.Concat(new object[]
                                        {
                                            "需要从内嵌资源缓存,url ",
                                            bundleUrl,
                                            " hash128",
                                            assetBundleHash
                                        }));
                                        this._hasNewAssetCacheFromPack = true;
                                        this._inChachingWWWList.Add(WWW.LoadFromCacheOrDownload(bundleUrl, assetBundleHash));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                this._currentCheckInLoadingProgress = 0f;
                for (int i = 0; i < this._inChachingWWWList.Count; i++)
                {
                    if (this._inChachingWWWList[i].isDone)
                    {
                        if (string.IsNullOrEmpty(this._inChachingWWWList[i].error))
                        {
                            if (this._inChachingWWWList[i].assetBundle != null)
                            {
                                Debug.Log("缓存内嵌资源成功,url " + this._inChachingWWWList[i].url);
                                // The bundle is loaded only to fill the cache, so it is unloaded
                                // at once.
                                this._inChachingWWWList[i].assetBundle.Unload(false);
                                this._inChachingWWWList[i].Dispose();
                            }
                            else
                            {
                                Debug.LogError("缓存内嵌资源成功,但是没有有效的Assetbundle,url " + this._inChachingWWWList[i].url);
                                this._inChachingWWWList[i].Dispose();
                            }
                        }
                        else
                        {
                            Debug.LogError("缓存内嵌资源失败,url " + this._inChachingWWWList[i].url + " error " + this._inChachingWWWList[i].error);
                            this._inChachingWWWList[i].Dispose();
                            // Only a request error marks the pack incomplete; a response without
                            // an asset bundle is just logged.
                            this._isFullAssetInPack = false;
                        }
                        this._inChachingWWWList.RemoveAt(i);
                        i--;
                        this._currentCheckLoadedProgress += 1f;
                    }
                    else
                    {
                        this._currentCheckInLoadingProgress += this._inChachingWWWList[i].progress;
                    }
                }
                // The pack pass ends only when no request is running and no name is waiting.
                if (this._inChachingWWWList.Count == 0 && this._allWaitingCacheBundleDict.Count == 0)
                {
                    // This reads as: new bundles were cached from the pack, or no valid code has
                    // ever been saved. The saved value is the counter used for the pack manifests,
                    // e.g. 8 when the stored counter was 7.
                    if (this._hasNewAssetCacheFromPack || (!this._hasNewAssetCacheFromPack && !PlayerPrefs.HasKey(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString())))
                    {
                        PlayerPrefs.SetInt(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString(), this._pre_manifest_version_code);
                        Debug.Log("保存可用的资源配置版本号:" + this._pre_manifest_version_code);
                    }
                    // Incompleteness is only logged; the valid code above is saved regardless.
                    if (!this._isFullAssetInPack)
                    {
                        Debug.LogError("当前内嵌资源不包含一个完整的资源系统!");
                    }
                    // The remote step follows every pack pass, whether or not the pack was
                    // complete.
                    this.CacheRemoteVersionInfo();
                }
                break;
            case WVerifyCacheState.ECheckState.CachingRemoteVersionInfo:
                {
                    this._currentCheckInLoadingProgress = 0f;
                    for (int i = 0; i < this._inChachingWWWList.Count; i++)
                    {
                        if (this._inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(this._inChachingWWWList[i].error))
                            {
                                if (this._inChachingWWWList[i].assetBundle != null)
                                {
                                    Debug.Log("缓存服务器资源版本信息文件成功,url" + this._inChachingWWWList[i].url);
                                    AssetsVersionInfo[] versionInfos = this._inChachingWWWList[i].assetBundle.LoadAllAssets<AssetsVersionInfo>();
                                    this._inChachingWWWList[i].assetBundle.Unload(false);
                                    this._inChachingWWWList[i].Dispose();
                                    if (versionInfos == null || versionInfos.Length == 0)
                                    {
                                        Debug.LogError("远程资源版本信息读取失败,url " + this._inChachingWWWList[i].url);
                                        // As with the pack, a null value makes this project reject
                                        // the remote data below.
                                        this._remoteProject2VersionInfo.Add(this._remoteWWW2ProjectDict[this._inChachingWWWList[i]], null);
                                    }
                                    else
                                    {
                                        Debug.Log(string.Concat(new object[]
                                        {
                                            "远程资源版本信息 ",
                                            this._remoteWWW2ProjectDict[this._inChachingWWWList[i]],
                                            " supportMinVersionCode ",
                                            versionInfos[0].supportMinVersionCode
                                        }));
                                        this._remoteProject2VersionInfo.Add(this._remoteWWW2ProjectDict[this._inChachingWWWList[i]], versionInfos[0]);
                                    }
                                }
                                else
                                {
                                    Debug.LogError("缓存服务器资源版本信息文件成功,但是没有有效的Assetbundle,url " + this._inChachingWWWList[i].url);
                                    this._inChachingWWWList[i].Dispose();
                                    this._remoteProject2VersionInfo.Add(this._remoteWWW2ProjectDict[this._inChachingWWWList[i]], null);
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存远程资源版本信息失败,url " + this._inChachingWWWList[i].url + " error " + this._inChachingWWWList[i].error);
                                this._inChachingWWWList[i].Dispose();
                            }
                            this._remoteWWW2ProjectDict.Remove(this._inChachingWWWList[i]);
                            this._inChachingWWWList.RemoveAt(i);
                            i--;
                            this._currentCheckLoadedProgress += 1f;
                        }
                        else
                        {
                            this._currentCheckInLoadingProgress += this._inChachingWWWList[i].progress;
                        }
                    }
                    // Same support check as for the pack version info, against the same app
                    // version parts.
                    if (this._inChachingWWWList.Count == 0)
                    {
                        bool isRemoteSupported = true;
                        using (Dictionary<EResourcesProject, AssetsVersionInfo>.ValueCollection.Enumerator enumerator4 = this._remoteProject2VersionInfo.Values.GetEnumerator())
                        {
                            while (enumerator4.MoveNext())
                            {
                                AssetsVersionInfo versionInfo = enumerator4.Current;
                                if (versionInfo == null || !isRemoteSupported)
                                {
                                    isRemoteSupported = false;
                                    break;
                                }
                                string[] minVersionParts = versionInfo.supportMinVersionCode.Split(new char[]
                                {
                                    '.'
                                });
                                if (minVersionParts.Length == this._currentPackVersionCodes.Count)
                                {
                                    List<int> minVersionCodes = new List<int>();
                                    int code;
                                    for (int index = 0; index < minVersionParts.Length; index++)
                                    {
                                        string s = minVersionParts[index];
                                        if (int.TryParse(s, out code))
                                        {
                                            minVersionCodes.Add(code);
                                        }
                                        else
                                        {
                                            minVersionCodes.Clear();
                                            break;
                                        }
                                    }
                                    if (minVersionCodes.Count == this._currentPackVersionCodes.Count)
                                    {
                                        for (int l = 0; l < this._currentPackVersionCodes.Count; l++)
                                        {
                                            if (minVersionCodes[l] < this._currentPackVersionCodes[l])
                                            {
                                                break;
                                            }
                                            if (minVersionCodes[l] > this._currentPackVersionCodes[l])
                                            {
                                                isRemoteSupported = false;
                                                Debug.LogError("远程资源包不支持当前版本应用程序!");
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        isRemoteSupported = false;
                                        Debug.LogError("远程资源包版本号和应用程序版本号规则不匹配!");
                                    }
                                }
                                else
                                {
                                    isRemoteSupported = false;
                                    Debug.LogError("远程资源包版本号和应用程序版本号规则不匹配!");
                                }
                            }
                        }
                        // Unsupported remote data ends the whole check without loading remote
                        // manifests; whatever the pack pass cached is left as it is.
                        if (isRemoteSupported)
                        {
                            this.CacheRemoteManifest();
                        }
                        else
                        {
                            this._checkState = WVerifyCacheState.ECheckState.Complete;
                        }
                    }
                    break;
                }
            case WVerifyCacheState.ECheckState.CachingRemoteManifest:
                {
                    this._currentCheckInLoadingProgress = 0f;
                    for (int i = 0; i < this._inChachingWWWList.Count; i++)
                    {
                        if (this._inChachingWWWList[i].isDone)
                        {
                            if (string.IsNullOrEmpty(this._inChachingWWWList[i].error))
                            {
                                if (this._inChachingWWWList[i].assetBundle != null)
                                {
                                    Debug.Log("缓存服务器资源配置成功,url " + this._inChachingWWWList[i].url);
                                    // Only the first manifest in the bundle is used for the
                                    // project.
                                    AssetBundleManifest[] manifests = this._inChachingWWWList[i].assetBundle.LoadAllAssets<AssetBundleManifest>();
                                    this._inChachingWWWList[i].assetBundle.Unload(false);
                                    this._inChachingWWWList[i].Dispose();
                                    if (manifests == null || manifests.Length == 0)
                                    {
                                        // A project without a manifest is left out of
                                        // _remoteProject2ManifestDict, so none of its bundles are
                                        // fetched in this attempt.
                                        this._isFullUpdateFromRemote = false;
                                        Debug.LogError("远程资源配置文件没有有效的Manifest,url " + this._inChachingWWWList[i].url);
                                    }
                                    else
                                    {
                                        this._remoteProject2ManifestDict.Add(this._remoteWWW2ProjectDict[this._inChachingWWWList[i]], manifests[0]);
                                    }
                                }
                                else
                                {
                                    this._isFullUpdateFromRemote = false;
                                    Debug.LogError("读取远程资源配置成功,但是没有有效的Assetbundle,url " + this._inChachingWWWList[i].url);
                                    this._inChachingWWWList[i].Dispose();
                                }
                            }
                            else
                            {
                                Debug.LogError("缓存远程资源配置失败,url " + this._inChachingWWWList[i].url + " error " + this._inChachingWWWList[i].error);
                                this._inChachingWWWList[i].Dispose();
                                this._isFullUpdateFromRemote = false;
                            }
                            this._remoteWWW2ProjectDict.Remove(this._inChachingWWWList[i]);
                            this._inChachingWWWList.RemoveAt(i);
                            i--;
                            this._currentCheckLoadedProgress += 1f;
                        }
                        else
                        {
                            this._currentCheckInLoadingProgress += this._inChachingWWWList[i].progress;
                        }
                    }
                    // Builds the remote bundle queue the same way the pack step does, but from the
                    // remote manifests only; the queue is cleared first so only this attempt's
                    // names are counted.
                    if (this._inChachingWWWList.Count == 0)
                    {
                        this._currentCheckStateDes = "正在缓存服务器资源……";
                        this._currentCheckTotalProgress = 0f;
                        this._currentCheckLoadedProgress = 0f;
                        this._currentCheckInLoadingProgress = 0f;
                        this._allWaitingCacheBundleDict.Clear();
                        using (Dictionary<EResourcesProject, AssetBundleManifest>.ValueCollection.Enumerator enumerator5 = this._remoteProject2ManifestDict.Values.GetEnumerator())
                        {
                            while (enumerator5.MoveNext())
                            {
                                AssetBundleManifest manifest = enumerator5.Current;
                                this._allWaitingCacheBundleDict.Add(manifest, WTools.ToDynList<string>(manifest.GetAllAssetBundles()));
                                this._currentCheckTotalProgress += this._allWaitingCacheBundleDict[manifest].Count;
                            }
                        }
                        this._checkState = WVerifyCacheState.ECheckState.CachingRemoteAssets;
                    }
                    break;
                }
            case WVerifyCacheState.ECheckState.CachingRemoteAssets:
                // Same refill rules as the pack step, capped by ClientConfig.WWW_SYNC_NUM.
                if (this._allWaitingCacheBundleDict.Count != 0)
                {
                    while (this._allWaitingCacheBundleDict.Count != 0 && this._inChachingWWWList.Count < ClientConfig.WWW_SYNC_NUM)
                    {
                        using (Dictionary<EResourcesProject, AssetBundleManifest>.Enumerator enumerator6 = this._remoteProject2ManifestDict.GetEnumerator())
                        {
                            while (enumerator6.MoveNext())
                            {
                                KeyValuePair<EResourcesProject, AssetBundleManifest> projectManifest = enumerator6.Current;
                                if (this._allWaitingCacheBundleDict.ContainsKey(projectManifest.Value) && this._allWaitingCacheBundleDict[projectManifest.Value].Count != 0)
                                {
                                    // The hash comes from the remote manifest, so a bundle is
                                    // fetched only when the server's hash for that name is not yet
                                    // in the cache.
                                    Hash128 assetBundleHash = projectManifest.Value.GetAssetBundleHash(this._allWaitingCacheBundleDict[projectManifest.Value][0]);
                                    // Same URL shape as the pack step, but under
                                    // ClientConfig.REMOTE_ASSET_ROOT_PATH.
                                    string bundleUrl = ClientConfig.REMOTE_ASSET_ROOT_PATH + WTools.GetAssetPathPrefix(projectManifest.Key) + "/" + this._allWaitingCacheBundleDict[projectManifest.Value][0];
                                    if (bundleUrl.Contains("http"))
                                    {
                                        bundleUrl = Uri.EscapeUriString(bundleUrl);
                                    }
                                    this._allWaitingCacheBundleDict[projectManifest.Value].RemoveAt(0);
                                    if (this._allWaitingCacheBundleDict[projectManifest.Value].Count == 0)
                                    {
                                        this._allWaitingCacheBundleDict.Remove(projectManifest.Value);
                                    }
                                    if (!Caching.IsVersionCached(bundleUrl, assetBundleHash))
                                    {
                                        Debug.Log(string.Concat(new object[]
                                        {
                                            "需要从服务器缓存资源,url ",
                                            bundleUrl,
                                            " hash128",
                                            assetBundleHash
                                        }));
                                        // No flag records here that new bundles were fetched; only
                                        // _isFullUpdateFromRemote affects what happens after this
                                        // pass.
                                        this._inChachingWWWList.Add(WWW.LoadFromCacheOrDownload(bundleUrl, assetBundleHash));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                this._currentCheckInLoadingProgress = 0f;
                for (int i = 0; i < this._inChachingWWWList.Count; i++)
                {
                    if (this._inChachingWWWList[i].isDone)
                    {
                        if (string.IsNullOrEmpty(this._inChachingWWWList[i].error))
                        {
                            if (this._inChachingWWWList[i].assetBundle != null)
                            {
                                Debug.Log("缓存远程资源成功,url " + this._inChachingWWWList[i].url);
                                this._inChachingWWWList[i].assetBundle.Unload(false);
                                this._inChachingWWWList[i].Dispose();
                            }
                            else
                            {
                                Debug.LogError("缓存远程资源成功,但是没有有效的Assetbundle,url " + this._inChachingWWWList[i].url);
                                this._inChachingWWWList[i].Dispose();
                            }
                        }
                        else
                        {
                            Debug.LogError("缓存远程资源失败,url " + this._inChachingWWWList[i].url + " error " + this._inChachingWWWList[i].error);
                            this._inChachingWWWList[i].Dispose();
                            // A request error marks the remote update incomplete, which later
                            // decides between completing and retrying.
                            this._isFullUpdateFromRemote = false;
                        }
                        this._inChachingWWWList.RemoveAt(i);
                        i--;
                        this._currentCheckLoadedProgress += 1f;
                    }
                    else
                    {
                        this._currentCheckInLoadingProgress += this._inChachingWWWList[i].progress;
                    }
                }
                if (this._inChachingWWWList.Count == 0 && this._allWaitingCacheBundleDict.Count == 0)
                {
                    // A complete remote pass saves the counter used for the remote manifests as
                    // the valid code; e.g. a stored 7 with a supported pack gives 9 here.
                    if (this._isFullUpdateFromRemote)
                    {
                        PlayerPrefs.SetInt(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString(), this._pre_manifest_version_code);
                        Debug.Log("成功使用当前资源服务器最新资源,保存当前可用的资源配置版本号：" + this._pre_manifest_version_code);
                        this._checkState = WVerifyCacheState.ECheckState.Complete;
                    }
                    else
                    {
                        Debug.LogWarning("无法完整的更新到当前资源服务器的资源版本!");
                        // Outside Force mode an incomplete update is accepted and the check
                        // completes. In Force mode the progress is reset to zero and the retry
                        // step starts.
                        if (ClientConfig.UPDATE_MODE != EAssetsUpdateMode.Force)
                        {
                            this._checkState = WVerifyCacheState.ECheckState.Complete;
                        }
                        else
                        {
                            Debug.LogError("无法更新服务器资源，无法进行游戏，5秒后自动进行重试!");
                            this._currentCheckStateDes = "服务器资源更新不完整，正在重试……";
                            this._currentCheckTotalProgress = 0f;
                            this._currentCheckLoadedProgress = 0f;
                            this._currentCheckInLoadingProgress = 0f;
                            this._checkState = WVerifyCacheState.ECheckState.ReCacheRemote;
                        }
                    }
                }
                break;
            case WVerifyCacheState.ECheckState.ReCacheRemote:
                // The timer is created on the first frame in this state, and IsExpired(false) is
                // polled on each frame after that.
                if (this._reCacheRemoteTimer == null)
                {
                    this._reCacheRemoteTimer = new WTimer(5f);
                }
                if (this._reCacheRemoteTimer.IsExpired(false))
                {
                    this._reCacheRemoteTimer = null;
                    // The retry restarts from the remote manifests and skips the version info
                    // check. CacheRemoteManifest bumps the counter again, so each retry loads the
                    // manifests under a new version number.
                    this.CacheRemoteManifest();
                }
                break;
            case WVerifyCacheState.ECheckState.Complete:
                // Logs the seconds since Enter and marks this state's phase as complete.
                Debug.Log("资源验证和更新总耗时 " + (DateTime.Now - this._verifyStartDT).TotalSeconds.ToString() + " 秒!");
                this._statePhase = EStatePhase.Complete;
                break;
        }
    }

    /// <summary>
    /// Starts one plain WWW request per project listed in WManifestPool.project2versionInfoPath.
    /// These requests go through new WWW rather than the cache, and each adds one to the step
    /// total.
    /// </summary>
    private void CachePackVersionInfo()
    {
        this._inChachingWWWList.Clear();
        this._packWWW2ProjectDict.Clear();
        this._currentCheckStateDes = "正在读取安装包资源版本……";
        this._currentCheckTotalProgress = 0f;
        this._currentCheckLoadedProgress = 0f;
        this._currentCheckInLoadingProgress = 0f;
        using (Dictionary<EResourcesProject, string>.Enumerator enumerator = WManifestPool.project2versionInfoPath.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<EResourcesProject, string> current = enumerator.Current;
                // The pack root is prepended to each project's version info path; only a path
                // containing "http" is URI-escaped.
                string url = ClientConfig.PACK_ASSET_ROOT_PATH + current.Value;
                if (url.Contains("http"))
                {
                    url = Uri.EscapeUriString(url);
                }
                var www = new WWW(url);
                Debug.Log("加载内嵌资源包资源包版本信息,url " + www.url);
                this._inChachingWWWList.Add(www);
                this._packWWW2ProjectDict.Add(www, current.Key);
                this._currentCheckTotalProgress += 1f;
            }
        }
        this._checkState = WVerifyCacheState.ECheckState.CachingPackVersionInfo;
    }

    /// <summary>
    /// Bumps the counter before loading, so the manifests are requested under a number higher than
    /// any earlier load from this counter. LoadFromCacheOrDownload then loads them again instead of
    /// returning a manifest cached under an older number. One request is started per project in
    /// WManifestPool.project2manifestPath.
    /// </summary>
    private void CachePackManifest()
    {
        this._pre_manifest_version_code++;
        // Written back at once, so the next launch continues from the bumped value even if this
        // check does not finish.
        PlayerPrefs.SetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString(), this._pre_manifest_version_code);
        this._inChachingWWWList.Clear();
        this._packWWW2ProjectDict.Clear();
        this._currentCheckStateDes = "正在读取安装包资源配置……";
        this._currentCheckTotalProgress = 0f;
        this._currentCheckLoadedProgress = 0f;
        this._currentCheckInLoadingProgress = 0f;
        using (Dictionary<EResourcesProject, string>.Enumerator enumerator = WManifestPool.project2manifestPath.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<EResourcesProject, string> current = enumerator.Current;
                string url = ClientConfig.PACK_ASSET_ROOT_PATH + current.Value;
                if (url.Contains("http"))
                {
                    url = Uri.EscapeUriString(url);
                }
                var www = WWW.LoadFromCacheOrDownload(url, this._pre_manifest_version_code);
                Debug.Log(string.Concat(new object[]
                {
                    "加载内嵌资源配置,url ",
                    www.url,
                    " version ",
                    this._pre_manifest_version_code
                }));
                this._inChachingWWWList.Add(www);
                this._packWWW2ProjectDict.Add(www, current.Key);
                this._currentCheckTotalProgress += 1f;
            }
        }
        this._checkState = WVerifyCacheState.ECheckState.CachingPackManifest;
    }

    /// <summary>
    /// Decides whether remote checking may run: always in Force mode, with any network in Auto
    /// mode, and in Wifi mode only when reachable via local area network. If allowed, it starts one
    /// plain request per project under the remote root; otherwise the whole check completes with
    /// whatever the pack pass cached.
    /// </summary>
    private void CacheRemoteVersionInfo()
    {
        Debug.Log("当前网络环境 Application.internetReachability " + Application.internetReachability.ToString());
        Debug.Log("当前热更新配置 " + ClientConfig.UPDATE_MODE.ToString());
        if (ClientConfig.UPDATE_MODE == EAssetsUpdateMode.Force
            || (Application.internetReachability != NetworkReachability.NotReachable && ClientConfig.UPDATE_MODE == EAssetsUpdateMode.Auto)
            || (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && ClientConfig.UPDATE_MODE == EAssetsUpdateMode.Wifi))
        {
            this._inChachingWWWList.Clear();
            this._remoteWWW2ProjectDict.Clear();
            this._currentCheckStateDes = "正在读取服务器资源版本……";
            this._currentCheckTotalProgress = 0f;
            this._currentCheckLoadedProgress = 0f;
            this._currentCheckInLoadingProgress = 0f;
            using (Dictionary<EResourcesProject, string>.Enumerator enumerator = WManifestPool.project2versionInfoPath.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<EResourcesProject, string> current = enumerator.Current;
                    string url = ClientConfig.REMOTE_ASSET_ROOT_PATH + current.Value;
                    if (url.Contains("http"))
                    {
                        url = Uri.EscapeUriString(url);
                    }
                    var www = new WWW(url);
                    Debug.Log("开始加载远程资源版本信息,url " + www.url);
                    this._inChachingWWWList.Add(www);
                    this._remoteWWW2ProjectDict.Add(www, current.Key);
                    this._currentCheckTotalProgress += 1f;
                }
            }
            this._checkState = WVerifyCacheState.ECheckState.CachingRemoteVersionInfo;
        }
        else
        {
            this._checkState = WVerifyCacheState.ECheckState.Complete;
        }
    }

    /// <summary>
    /// Starts or restarts the remote manifest step. It is called both after the remote version
    /// check and on each Force-mode retry. It clears the remote manifests and resets
    /// _isFullUpdateFromRemote, then bumps and persists the counter and requests one manifest per
    /// project.
    /// </summary>
    private void CacheRemoteManifest()
    {
        this._inChachingWWWList.Clear();
        this._remoteWWW2ProjectDict.Clear();
        this._remoteProject2ManifestDict.Clear();
        this._currentCheckStateDes = "正在读取服务器资源配置……";
        this._currentCheckTotalProgress = 0f;
        this._currentCheckLoadedProgress = 0f;
        this._currentCheckInLoadingProgress = 0f;
        this._isFullUpdateFromRemote = true;
        this._pre_manifest_version_code++;
        PlayerPrefs.SetInt(WPlayerPrefsKey.Pre_manifest_version_code.ToString(), this._pre_manifest_version_code);
        using (Dictionary<EResourcesProject, string>.Enumerator enumerator = WManifestPool.project2manifestPath.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<EResourcesProject, string> current = enumerator.Current;
                string url = ClientConfig.REMOTE_ASSET_ROOT_PATH + current.Value;
                if (url.Contains("http"))
                {
                    url = Uri.EscapeUriString(url);
                }
                // Uses the freshly bumped counter as the cache version, so a retry loads the
                // manifests under a new number.
                var www = WWW.LoadFromCacheOrDownload(url, this._pre_manifest_version_code);
                Debug.Log(string.Concat(new object[]
                {
                    "加载服务器资源配置,url ",
                    www.url,
                    " version ",
                    this._pre_manifest_version_code
                }));
                this._inChachingWWWList.Add(www);
                this._remoteWWW2ProjectDict.Add(www, current.Key);
                this._currentCheckTotalProgress += 1f;
            }
        }
        this._checkState = WVerifyCacheState.ECheckState.CachingRemoteManifest;
    }

    /// <summary>
    /// Closes the panel opened in Enter, but only if the base Leave accepts the transition.
    /// </summary>
    public override bool Leave(WState nextState)
    {
        if (base.Leave(nextState))
        {
            WEntry.instance.GetManager<WUIManager>().ClosePanel<WVerifyCachePanel>(true, null);
            return true;
        }
        return false;
    }
}
