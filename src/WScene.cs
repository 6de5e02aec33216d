/// <summary>
/// 场景逻辑: entered with its finished loader; plays the scene row's music.
/// </summary>
public class WScene : WLogic {

    private WSceneLoader _sceneLoader;
    public WSceneLoader sceneLoader { get { return _sceneLoader; } }

    public virtual bool Enter(WSceneLoader loader) {
        _sceneLoader = loader;
        if (loader.sceneRowData.music != 0) {
            WEntry.instance.GetManager<WAudioManager>().Play(loader.sceneRowData.music);
        }
        return true;
    }
}
