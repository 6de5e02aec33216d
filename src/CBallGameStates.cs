using FenvaNix;

/// <summary>
/// 启动加载: shows the loading panel while LaunchLoader loads manifests, shaders, sheets and the
/// object pool; complete when the loader is.
/// </summary>
public class CBallLaunchState : WGameState {

    public CBallLaunchState(WGameMachine machine) : base(machine) {
    }

    public override bool Enter(WState preState, StateArgs stateArgs) {
        if (base.Enter(preState, stateArgs)) {
            //先进入加载器, 加载面板显示它的进度
            WEntry.instance.GetManager<WSceneLoaderManager>().EnterLoader<LaunchLoader>();
            WEntry.instance.GetManager<WUIManager>().OpenPanel<WLoadingPanel>(true);
            return true;
        }
        return false;
    }

    public override void DoUpdate() {
        base.DoUpdate();
        if (WEntry.instance.GetManager<WSceneLoaderManager>().currentLoader.state == EAssetLoaderState.Completed) {
            _statePhase = EStatePhase.Complete;
        }
    }
}

/// <summary>
/// 游戏场景: loads the scene's assets, then closes the loading panel and enters StandardGameScene.
/// The game runs in this state from then on.
/// </summary>
public class CBallSceneState : WGameState {

    public CBallSceneState(WGameMachine machine) : base(machine) {
    }

    public override bool Enter(WState preState, StateArgs stateArgs) {
        if (base.Enter(preState, stateArgs)) {
            WEntry.instance.GetManager<WSceneLoaderManager>().EnterLoader<StandardSceneLoader>(WDefine.EmptySceneID);
            return true;
        }
        return false;
    }

    public override void DoUpdate() {
        base.DoUpdate();
        WMultBatchLoader loader = WEntry.instance.GetManager<WSceneLoaderManager>().currentLoader;
        if (_statePhase == EStatePhase.Doing && loader.state == EAssetLoaderState.Completed) {
            WEntry.instance.GetManager<WUIManager>().ClosePanel<WLoadingPanel>(true);
            WEntry.instance.GetManager<SceneManager>().EnterScene<StandardGameScene>((WSceneLoader)loader);
            _statePhase = EStatePhase.Complete;
        }
    }
}
