/*
 * Queues asset requests and answers them from DoUpdate, making one pass over the queue per tick.
 * Load drives each request: it returns a cached asset, or else asks LoadBundle, which gets the
 * bundle and its dependencies through WPoolManager.TryGetBundle, then runs PickAsset and
 * OnAssetLoadBack. Take and Prepare decide what a finished request hands to its callback, and
 * subclasses override them and the loading steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源池: loads assets by short path ("bundle_resources/assets/....bundle") from the cached bundles
/// and hands them out. Requests are answered from DoUpdate, never inside the request call.
/// </summary>
public class WPool : WLogic {

    private class Request {
        public string path;
        public bool preload;
        public uint count;
        public Action<string, UnityEngine.Object, object[]> onLoaded;
        public object[] args;
    }

    private List<Request> _requests = new List<Request>();
    protected Dictionary<string, UnityEngine.Object> _assets = new Dictionary<string, UnityEngine.Object>();

    //还没交付的请求数
    public int loadingCount {
        get { return _requests.Count; }
    }

    //异步获取
    public void GetObjectNoSync(string path, Action<string, UnityEngine.Object, object[]> onLoaded, params object[] args) {
        _requests.Add(new Request { path = path, onLoaded = onLoaded, args = args });
    }

    //预加载
    public void Preload(string path, uint count, Action<string, UnityEngine.Object, object[]> onLoaded, params object[] args) {
        _requests.Add(new Request { path = path, preload = true, count = count, onLoaded = onLoaded, args = args });
    }

    //回收: 资源一直保留在池中
    public virtual void RetrieveObject(UnityEngine.Object obj) {
    }

    //资源加载完成(原始资源)
    protected virtual void OnAssetLoadBack(string path, UnityEngine.Object asset) {
    }

    public override void DoUpdate() {
        base.DoUpdate();
        // The index advances only past requests that are still loading, and finished ones are
        // removed in place. A request queued by a callback is appended, so it may be answered in
        // this same pass.
        for (int i = 0; i < _requests.Count; ) {
            Request request = _requests[i];
            if (!Load(request.path)) {
                i++;
                continue;
            }
            _requests.RemoveAt(i);
            UnityEngine.Object obj = request.preload ? Prepare(request.path, request.count) : Take(request.path);
            if (request.onLoaded != null) {
                request.onLoaded(request.path, obj, request.args);
            }
        }
    }

    public override void DoClean() {
        _assets.Clear();
        base.DoClean();
    }

    //开始或继续加载, 完成(成功或失败)时返回 true
    protected virtual bool Load(string path) {
        if (_assets.ContainsKey(path)) {
            return true;
        }
        AssetBundle bundle;
        if (!LoadBundle(path, out bundle)) {
            return false;
        }
        UnityEngine.Object asset = bundle != null ? PickAsset(bundle) : null;
        // Failures are not stored in _assets, so a later request for the same path goes through
        // LoadBundle again; OnAssetLoadBack still receives the failure as a null asset.
        if (asset == null) {
            Debug.LogError("资源加载失败: " + path);
        } else {
            _assets[path] = asset;
        }
        OnAssetLoadBack(path, asset);
        return true;
    }

    //先加载依赖包, 再加载这个包
    protected virtual bool LoadBundle(string path, out AssetBundle bundle) {
        bundle = null;
        AssetBundleManifest manifest;
        // Without the Resources manifest there are no dependencies or hashes, so the load reports
        // finished with no bundle and Load logs it as a failure.
        if (!WEntry.instance.GetLogic<WManifestPool>().project2manifest.TryGetValue(EResourcesProject.Resources, out manifest) || manifest == null) {
            return true;
        }
        WPoolManager manager = WEntry.instance.GetManager<WPoolManager>();
        // Example: "bundle_resources/assets/ui/a.bundle" gives prefix "bundle_resources/" and
        // bundleName "assets/ui/a.bundle"; a path with no '/' gives an empty prefix.
        string prefix = path.Substring(0, path.IndexOf('/') + 1);
        string bundleName = path.Substring(prefix.Length);
        bool ready = true;
        foreach (string dep in manifest.GetAllDependencies(bundleName)) {
            // Because of &=, TryGetBundle is called for every dependency, so all their downloads
            // start in this one call; the out value is overwritten each time and only the last
            // call's bundle is kept.
            ready &= manager.TryGetBundle(prefix + dep, () => WWW.LoadFromCacheOrDownload(ClientConfig.PACK_ASSET_ROOT_PATH + prefix + dep, manifest.GetAssetBundleHash(dep)), out bundle);
        }
        // The main bundle is requested before ready is checked, so it downloads alongside its
        // dependencies.
        return manager.TryGetBundle(path, () => WWW.LoadFromCacheOrDownload(ClientConfig.PACK_ASSET_ROOT_PATH + path, manifest.GetAssetBundleHash(bundleName)), out bundle) && ready;
    }

    //包里的主资源: 第一个
    protected virtual UnityEngine.Object PickAsset(AssetBundle bundle) {
        UnityEngine.Object[] assets = bundle.LoadAllAssets<UnityEngine.Object>();
        return assets.Length > 0 ? assets[0] : null;
    }

    //已加载的资源, 没有则为 null
    protected UnityEngine.Object GetAsset(string path) {
        UnityEngine.Object asset;
        _assets.TryGetValue(path, out asset);
        return asset;
    }

    //交付一个对象: 资源池交付资源本身
    protected virtual UnityEngine.Object Take(string path) {
        return GetAsset(path);
    }

    //预加载完成后回调的对象
    protected virtual UnityEngine.Object Prepare(string path, uint count) {
        return GetAsset(path);
    }
}
