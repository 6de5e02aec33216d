using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 资源验证界面: opens before any manifest exists, so its prefab comes from Resources. Shows the
/// current WVerifyCacheState's status text and progress every frame.
/// </summary>
public class WVerifyCachePanel : WPanel {

    private Text _status;
    private Image _progress;

    public WVerifyCachePanel() : base("verify_cache_panel") {
    }

    protected override void LoadGameObject() {
        GameObject prefab = Resources.Load<GameObject>("verify_cache_panel");
        OnGameObjectLoaded(prefab != null ? Object.Instantiate(prefab) as GameObject : null);
    }

    public override void DoStart() {
        base.DoStart();
        _status = GetComponentInNode<Text>("Text_status");
        _progress = GetComponentInNode<Image>("Image_progress");
    }

    public override void DoUpdate() {
        base.DoUpdate();
        WVerifyCacheState state = WEntry.instance.gameMachine.currentState as WVerifyCacheState;
        if (state != null && _init) {
            if (_status != null) {
                _status.text = state.currentCheckStateDes;
            }
            if (_progress != null) {
                _progress.fillAmount = state.currentCheckStateProgress;
            }
        }
    }
}
