using UnityEngine;

/// <summary>
/// 逻辑单元: the tick and lifetime unit that the managers hold. DoClean resets it for reuse and may
/// run again; DoDestroy cleans it and releases it for good, once.
/// </summary>
public class WLogic {

    private bool _isDestroyed;
    public bool isDestroyed { get { return _isDestroyed; } }

    public virtual void DoUpdate() {
    }

    public virtual void DoFixedUpdate() {
    }

    public virtual void DoLateUpdate() {
    }

    public virtual void DoOnGUI() {
    }

    public virtual void DoClean() {
    }

    public virtual void DoDestroy() {
        if (_isDestroyed) {
            Debug.LogWarning("WLogic 已经销毁过~");
            return;
        }
        DoClean();
        _isDestroyed = true;
    }
}
