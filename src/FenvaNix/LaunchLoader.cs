/*
 * Runs the launch load as four batch steps: asset bundle manifests, shader bundles, sheet data
 * bundles, and a final preload into the game object pool. The shader and sheet steps find their
 * bundles by scanning the bundle name lists the manifest pool holds for each manifest, so they
 * depend on the manifest step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaNix
{
	public class LaunchLoader : WMultBatchLoader
	{
		public LaunchLoader()
		{
		}

		public override bool Enter(params object[] args)
		{
			// The four weights passed here, 0.1, 0.3, 0.4 and 0.2, sum to 1.0.
			base.AddLoader(new WBatchLoader(0.1f, new Action(this.LoadAllManifest), false));
			base.AddLoader(new WBatchLoader(0.3f, new Action(this.LoadAllShader), false));
			base.AddLoader(new WBatchLoader(0.4f, new Action(this.LoadAllStaticData), false));
			base.AddLoader(new WBatchLoader(0.2f, new Action(this.LoadOthers), false));
			return base.Enter(args);
		}

		private void LoadAllManifest()
		{
			WEntry.instance.GetLogic<WManifestPool>().PreLoadAllManifest();
		}

		private void LoadAllShader()
		{
			string shaderBundleSuffix = WDefine.SHADER_SUFFIX + WDefine.BUNDLE_SUFFIX;
			// Projects with no manifest, or whose manifest has no bundle name list, are skipped
			// instead of failing.
			List<EResourcesProject> projects = WTools.ToDynList<EResourcesProject>(WEntry.instance.GetLogic<WManifestPool>().project2manifest.Keys);
            foreach (EResourcesProject project in projects)
			{
				AssetBundleManifest manifest;
                if (WEntry.instance.GetLogic<WManifestPool>().project2manifest.TryGetValue(project, out manifest) && manifest != null)
				{
					string[] bundleNames;
                    if (WEntry.instance.GetLogic<WManifestPool>().manifest2allbundlenames.TryGetValue(manifest, out bundleNames))
					{
						for (int j = 0; j < bundleNames.Length; j++)
						{
							string bundlePath = WTools.GetAssetPathPrefix(project) + "/" + bundleNames[j];
							if (bundleNames[j].EndsWith(shaderBundleSuffix))
							{
								WEntry.instance.GetLogic<WShaderPool>().GetObjectNoSync(bundlePath, null, new object[0]);
							}
						}
					}
				}
			}
		}

		private void LoadAllStaticData()
		{
			// Unity keeps asset bundle names in lowercase, so the root is lowercased before the
			// case-sensitive Contains; a bundle is loaded only if it both contains the root and
			// ends in .asset.bundle.
			string sheetDataFolder = WDefine.sheet_data_root.ToLower();
			string bundleSuffix = ".asset.bundle";
			AssetBundleManifest assetBundleManifest = WEntry.instance.GetLogic<WManifestPool>().project2manifest[EResourcesProject.Resources];
			if (assetBundleManifest != null)
			{
				foreach (string bundleName in WEntry.instance.GetManager<WPoolManager>().GetLogic<WManifestPool>().manifest2allbundlenames[assetBundleManifest])
				{
					if (bundleName.Contains(sheetDataFolder) && bundleName.EndsWith(bundleSuffix))
					{
						WEntry.instance.GetLogic<WSheetDataPool>().GetObjectNoSync(WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + bundleName, null, new object[0]);
					}
				}
			}
		}

		private void LoadOthers()
		{
            WEntry.instance.GetLogic<WGameObjectPool>().Preload("", 100u, null, new object[0]);
		}
	}
}
