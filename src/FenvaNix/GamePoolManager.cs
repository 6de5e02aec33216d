/*
 * Registers twelve pool logics after the base initialization; GameAtlasPool itself is registered,
 * so GetLogic<GameAtlasPool> calls elsewhere resolve to it.
 */
using UnityEngine;

namespace FenvaNix
{
	public class GamePoolManager : WPoolManager
	{
		public GamePoolManager()
		{
 
		}

		public override void Initialize()
		{
			base.Initialize();
			this.AddLogic<WAudioPool>();
			this.AddLogic<WComponentPool>();
			this.AddLogic<GameAtlasPool>();
			this.AddLogic<WPanelPool>();
			this.AddLogic<WEntityPool>();
			this.AddLogic<WEffectPool>();
			this.AddLogic<WUIEffectPool>();
			this.AddLogic<WManifestPool>();
			this.AddLogic<WTexturePool>();
			this.AddLogic<WSheetDataPool>();
			this.AddLogic<WShaderPool>();
            this.AddLogic<WGameObjectPool>();
		}
	}
}
