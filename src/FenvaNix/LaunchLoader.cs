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
			// The weights 0.1 + 0.3 + 0.4 + 0.2 add up to 1.0, the share of total progress for
			// each step. Manifests load first because the shader and data steps read them.
			base.AddLoader(new WBatchLoader(0.1f, new Action(this.LoadAllMainfest), false));
			base.AddLoader(new WBatchLoader(0.3f, new Action(this.LoadAllShader), false));
			base.AddLoader(new WBatchLoader(0.4f, new Action(this.LoadAllStaticData), false));
			base.AddLoader(new WBatchLoader(0.2f, new Action(this.LoadOthers), false));
			return base.Enter(args);
		}

		private void LoadAllMainfest()
		{
			WEntry.instance.GetLogic<WMainfestPool>().PreLoadAllManifest();
		}

		private void LoadAllShader()
		{
			string text = ".shader.bundle";
			// Copies the keys into a list before the loop.
			List<EResourcesProject> list = WTools.ToDynList<EResourcesProject>(WEntry.instance.GetLogic<WMainfestPool>().project2manifest.Keys);
            foreach (EResourcesProject eresourcesProject in list)
			{
				AssetBundleManifest value;
                if (WEntry.instance.GetLogic<WMainfestPool>().project2manifest.TryGetValue(eresourcesProject, out value) && value != null)
				{
					string[] array2;
                    if (WEntry.instance.GetLogic<WMainfestPool>().manifest2allbundlenames.TryGetValue(value, out array2))
					{
						for (int j = 0; j < array2.Length; j++)
						{
							string text2 = WTools.GetAssetPathPrefix(eresourcesProject) + "/" + array2[j];
							// Only bundles whose names end in ".shader.bundle" go to the shader
							// pool.
							if (array2[j].EndsWith(text))
							{
								WEntry.instance.GetLogic<WShaderPool>().GetObjectNoSync(text2, null, new object[0]);
							}
						}
					}
				}
			}
		}

		private void LoadAllStaticData()
		{
			// EndsWith and Contains are case-sensitive, so the path is lowercased to match the
			// bundle names.
			string text = "Assets/WXlsxAssets".ToLower();
			string text2 = ".asset.bundle";
			// The indexer throws if there is no Resources manifest, so no null check is reached in
			// that case.
			AssetBundleManifest assetBundleManifest = WEntry.instance.GetLogic<WMainfestPool>().project2manifest[EResourcesProject.Resources];
			if (assetBundleManifest != null)
			{
				foreach (string text3 in WEntry.instance.GetManager<WPoolManager>().GetLogic<WMainfestPool>().manifest2allbundlenames[assetBundleManifest])
				{
					if (text3.Contains(text) && text3.EndsWith(text2))
					{
						WEntry.instance.GetLogic<WSheetDataPool>().GetObjectNoSync(WTools.GetAssetPathPrefix(EResourcesProject.Resources) + "/" + text3, null, new object[0]);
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
