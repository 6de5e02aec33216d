/*
 * Keeps a table from atlas enum values to loaded atlas components. The table is filled as the
 * pool's assets finish loading and is read through GetAtlas and GetSprite, which log a warning and
 * return null while an atlas is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenvaNix
{
	public class GameAtlasPool : WAtlasPool
	{
		public GameAtlasPool()
		{
			this._etype2Atlas = new Dictionary<EAtlasType, WAtlas>();
		}

		protected override void OnAssetLoadBack(string path, UnityEngine.Object asset)
		{
			base.OnAssetLoadBack(path, asset);
			if (asset is GameObject)
			{
                WAtlas atlas = (asset as GameObject).GetComponent<WAtlas>();
				if (atlas != null)
				{
					// The asset name must spell an EAtlasType member exactly, or Enum.Parse
					// throws; when a second asset has the same name, a warning is logged and the
					// first atlas is kept.
					EAtlasType key = (EAtlasType)Enum.Parse(typeof(EAtlasType), asset.name);
					if (!this._etype2Atlas.ContainsKey(key))
					{
						this._etype2Atlas.Add(key, atlas);
					}
					else
					{
						Debug.LogWarning("重名的UGUI图集?" + asset.name);
					}
				}
				else
				{
					Debug.LogError("图集 " + path + " 加载完成，但是没有图集UGUIAtlas组件!");
				}
			}
		}

		public void PreloadUGUIAtlas(EAtlasType aType)
		{
			// Preloads one copy, using the enum member's name as the UI asset short name.
			base.Preload(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(aType.ToString(), UIAssetType.Atlas), 1u, null, new object[0]);
		}

        public WAtlas GetAtlas(EAtlasType atlasType)
		{
            WAtlas result = null;
			if (!this._etype2Atlas.TryGetValue(atlasType, out result))
			{
				Debug.LogWarning("未加载或不存在图集:" + atlasType);
			}
			return result;
		}

		public Sprite GetSprite(EAtlasType atlasType, string spriteName)
		{
            WAtlas atlas = this.GetAtlas(atlasType);
			if (atlas != null)
			{
                return atlas.GetSpriteByName(spriteName);
			}
			return null;
		}

		private Dictionary<EAtlasType, WAtlas> _etype2Atlas;
	}
}
