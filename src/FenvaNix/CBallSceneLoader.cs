/*
 * Defines an empty loader base in the FenvaNix namespace and a standard scene loader derived from
 * it. After the base asset loading, the standard loader warms the entity, effect, UI component and
 * atlas pools. Sheet rows drive the entity and effect preloads, while the UI component and atlas
 * preloads name their assets directly.
 */
using UnityEngine;

namespace FenvaNix
{
	public class CBallSceneLoader : WSceneLoader
	{
		public CBallSceneLoader()
		{
		}
	}
}

public class StandardSceneLoader : FenvaNix.CBallSceneLoader
{
	public override bool Enter(params object[] args)
	{
		if (base.Enter(args))
		{
			return true;
		}
		return false;
	}

	protected override void LoadOtherAssets()
	{
		base.LoadOtherAssets();

        // The ball and board rows are both read with key 10001. The ball preload count comes from
        // the scene row's initBallCount, cast from int to uint.
        BallRowData ballRow = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BallSheetData>().GetRowData(10001);
        WEntry.instance.GetLogic<WEntityPool>().Preload(ballRow.ballPath, (uint)this.sceneRowData.initBallCount, null, new object[0]);
        BoardRowData boardRow = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BoardSheetData>().GetRowData(10001);
        WEntry.instance.GetLogic<WEntityPool>().Preload(boardRow.resPath, 1, null, new object[0]);
        BuffSheetData buffSheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<BuffSheetData>();
        // One instance is preloaded per buff row and ten per effect row, so adding rows to either
        // sheet grows the work done here.
        foreach (BuffRowData buffRow in buffSheet.key2RowDataDict.Values)
        {
            WEntry.instance.GetLogic<WEntityPool>().Preload(buffRow.buffPath, 1, null, new object[0]);
        }
        EffectSheetData effectSheet = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<EffectSheetData>();
        foreach (EffectRowData effectRow in effectSheet.key2RowDataDict.Values)
        {
            WEntry.instance.GetLogic<WEffectPool>().Preload(effectRow.resPath, 10, null, new object[0]);
        }
        // Component paths are resolved by short name through UIManager; ShopItem gets 30 copies
        // and the other five components get 10 each.
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<FenvaNix.UIManager>().GetUIAssetShortPath("Text_addScore", UIAssetType.Component), 10, null, new object[0]);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<FenvaNix.UIManager>().GetUIAssetShortPath("Img_addGold", UIAssetType.Component), 10, null, new object[0]);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<FenvaNix.UIManager>().GetUIAssetShortPath("Text_getBuff", UIAssetType.Component), 10, null, new object[0]);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<FenvaNix.UIManager>().GetUIAssetShortPath("ShopItem", UIAssetType.Component), 30, null, new object[0]);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<FenvaNix.UIManager>().GetUIAssetShortPath("RedCountDownProp", UIAssetType.Component), 10, null, new object[0]);
        WEntry.instance.GetLogic<WComponentPool>().Preload(WEntry.instance.GetManager<FenvaNix.UIManager>().GetUIAssetShortPath("GreenCountDownProp", UIAssetType.Component), 10, null, new object[0]);
        // These atlases can be read through GameAtlasPool.GetAtlas only after their loads complete
        // and OnAssetLoadBack registers them.
        WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().PreloadUGUIAtlas(FenvaNix.EAtlasType.ball_atlas);
        WEntry.instance.GetLogic<FenvaNix.GameAtlasPool>().PreloadUGUIAtlas(FenvaNix.EAtlasType.ui);
	}
}
