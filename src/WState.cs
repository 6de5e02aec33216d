/// <summary>
/// 状态基类: Enter sets the phase to Doing; a state marks itself done by setting _statePhase to
/// Complete, and its machine then leaves it for the next one.
/// </summary>
public class WState {

    protected EStatePhase _statePhase = EStatePhase.Empty;
    public EStatePhase statePhase { get { return _statePhase; } }

    public virtual bool Enter(WState preState, StateArgs stateArgs) {
        _statePhase = EStatePhase.Doing;
        return true;
    }

    //返回false则不允许离开
    public virtual bool Leave(WState nextState) {
        return true;
    }

    public virtual void DoUpdate() {
    }

    public virtual void DoFixedUpdate() {
    }

    public virtual void DoLateUpdate() {
    }

    public virtual void DoOnGUI() {
    }
}
