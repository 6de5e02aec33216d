using System;
using UnityEngine;

/// <summary>
/// 场景加载器: Enter(sceneId) reads the SceneSheetData row and runs one batch, LoadOtherAssets,
/// where subclasses queue their preloads. Engine scenes are not loaded.
/// </summary>
public class WSceneLoader : WMultBatchLoader {

    private SceneRowData _sceneRowData;
    public SceneRowData sceneRowData { get { return _sceneRowData; } }

    public override bool Enter(params object[] args) {
        _sceneRowData = WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<SceneSheetData>().GetRowData(Convert.ToInt32(args[0]));
        if (_sceneRowData == null) {
            Debug.LogError("没有场景数据 " + args[0]);
            return false;
        }
        AddLoader(new WBatchLoader(1f, LoadOtherAssets, false));
        return base.Enter(args);
    }

    protected virtual void LoadOtherAssets() {
    }
}
