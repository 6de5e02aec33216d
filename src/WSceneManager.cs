/// <summary>
/// 场景管理器: one scene at a time. Entering a scene destroys the previous one (a later
/// GetLogic makes a fresh instance) and from then on only the entered scene is ticked; OnGUI
/// reaches every registered scene, entered or not (GamingScene only draws test buttons).
/// </summary>
public class WSceneManager : WLogicManager {

    private WScene _currentScene;
    public WScene currentScene { get { return _currentScene; } }

    public T EnterScene<T>(WSceneLoader loader) where T : WScene {
        if (_currentScene != null) {
            _currentScene.DoDestroy();
            _logicDict[_currentScene.GetType()] = null;
            _currentScene = null;
        }
        T scene = GetLogic<T>();
        if (scene != null && scene.Enter(loader)) {
            _currentScene = scene;
        }
        return scene;
    }

    public override void DoUpdate() {
        if (_currentScene != null) {
            _currentScene.DoUpdate();
        }
    }

    public override void DoFixedUpdate() {
        if (_currentScene != null) {
            _currentScene.DoFixedUpdate();
        }
    }

    public override void DoLateUpdate() {
        if (_currentScene != null) {
            _currentScene.DoLateUpdate();
        }
    }

    public override void DoOnGUI() {
        for (int i = 0; i < _logicDictKeyList.Count; i++) {
            GetLogic(_logicDictKeyList[i]).DoOnGUI();
        }
    }
}
