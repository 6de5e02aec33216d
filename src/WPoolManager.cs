using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池管理器: ticks its pools (WLogicManager), counts their pending requests and keeps the
/// asset bundles they have loaded, so a bundle shared by several pools is loaded once.
/// </summary>
public class WPoolManager : WLogicManager {

    private Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
    private Dictionary<string, WWW> _loadingBundles = new Dictionary<string, WWW>();

    //所有池还没交付的请求数
    public int loadingCount {
        get {
            int count = 0;
            foreach (WLogic logic in _logicDict.Values) {
                WPool pool = logic as WPool;
                if (pool != null) {
                    count += pool.loadingCount;
                }
            }
            return count;
        }
    }

    //清理指定类型(及其子类)的池; 资源包保持加载, flag 不再区分
    public void DoClean(Type[] types, bool flag) {
        for (int i = 0; i < _logicDictKeyList.Count; i++) {
            Type key = _logicDictKeyList[i];
            WLogic logic = _logicDict[key];
            if (logic != null && Array.Exists(types, t => key == t || key.IsSubclassOf(t))) {
                logic.DoClean();
            }
        }
    }

    //按短路径取一个资源包: 没有则用 download 开始下载; 下载结束(成功或失败)时返回 true
    internal bool TryGetBundle(string path, Func<WWW> download, out AssetBundle bundle) {
        if (_bundles.TryGetValue(path, out bundle)) {
            return true;
        }
        WWW www;
        if (!_loadingBundles.TryGetValue(path, out www)) {
            _loadingBundles.Add(path, www = download());
        }
        if (!www.isDone) {
            return false;
        }
        _loadingBundles.Remove(path);
        if (!string.IsNullOrEmpty(www.error)) {
            Debug.LogError(www.url + " 加载失败: " + www.error);
            return true;
        }
        bundle = www.assetBundle;
        if (bundle != null) {
            _bundles.Add(path, bundle);
        }
        return true;
    }
}
