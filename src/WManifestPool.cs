/*
 * Keeps each resource project's manifest, loaded from its manifest bundle, along with that
 * manifest's full bundle list. The static constructor fills both path tables before any instance
 * exists. PreLoadAllManifest queues every manifest path, and when the base pool's DoUpdate
 * finishes one, OnAssetLoadBack stores the manifest under each project whose path matches.
 * WPool.LoadBundle reads project2manifest, so ordinary bundle loads only get their dependencies
 * and hashes after this pool has filled it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 清单池: the version-info and manifest paths of every project, and the manifests themselves once
/// PreLoadAllManifest has loaded them from the cache WVerifyCacheState filled.
/// </summary>
public class WManifestPool : WPool {

    public static Dictionary<EResourcesProject, string> project2versionInfoPath = new Dictionary<EResourcesProject, string>();
    public static Dictionary<EResourcesProject, string> project2manifestPath = new Dictionary<EResourcesProject, string>();

    public Dictionary<EResourcesProject, AssetBundleManifest> project2manifest = new Dictionary<EResourcesProject, AssetBundleManifest>();
    public Dictionary<AssetBundleManifest, string[]> manifest2allbundlenames = new Dictionary<AssetBundleManifest, string[]>();

    static WManifestPool() {
        // Covers every project strictly between the Min and Max markers.
        for (EResourcesProject project = EResourcesProject.Min + 1; project < EResourcesProject.Max; project++) {
            string prefix = WTools.GetAssetPathPrefix(project);
            project2versionInfoPath.Add(project, prefix + "/" + WDefine.version_info_asset_bundle_name);
            //Unity 以输出目录命名清单包
            project2manifestPath.Add(project, prefix + "/" + prefix);
        }
    }

    public void PreLoadAllManifest() {
        foreach (string path in project2manifestPath.Values) {
            GetObjectNoSync(path, null);
        }
    }

    //清单包用最近一个完整清单的版本号从缓存加载
    protected override bool LoadBundle(string path, out AssetBundle bundle) {
        // GetInt returns 0 when the key was never written.
        int version = PlayerPrefs.GetInt(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString());
        return WEntry.instance.GetManager<WPoolManager>().TryGetBundle(path, () => WWW.LoadFromCacheOrDownload(ClientConfig.PACK_ASSET_ROOT_PATH + path, version), out bundle);
    }

    protected override UnityEngine.Object PickAsset(AssetBundle bundle) {
        AssetBundleManifest[] manifests = bundle.LoadAllAssets<AssetBundleManifest>();
        return manifests.Length > 0 ? manifests[0] : null;
    }

    protected override void OnAssetLoadBack(string path, UnityEngine.Object asset) {
        AssetBundleManifest manifest = asset as AssetBundleManifest;
        // Matches the finished path back to its project; a failed load with a null manifest leaves
        // both tables unchanged.
        foreach (KeyValuePair<EResourcesProject, string> pair in project2manifestPath) {
            if (manifest != null && pair.Value == path) {
                project2manifest[pair.Key] = manifest;
                manifest2allbundlenames[manifest] = manifest.GetAllAssetBundles();
            }
        }
    }
}
