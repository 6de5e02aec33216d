using UnityEngine;

/// <summary>
/// 加载器管理器: enters one loader at a time and ticks only that one.
/// </summary>
public class WSceneLoaderManager : WLogicManager {

    private WMultBatchLoader _currentLoader;
    public WMultBatchLoader currentLoader { get { return _currentLoader; } }

    public T EnterLoader<T>(params object[] args) where T : WMultBatchLoader {
        T loader = GetLogic<T>();
        _currentLoader = loader;
        if (loader == null || !loader.Enter(args)) {
            Debug.LogError("加载器 " + typeof(T) + " 无法进入!");
        }
        return loader;
    }

    public override void DoUpdate() {
        if (_currentLoader != null) {
            _currentLoader.DoUpdate();
        }
    }
}
