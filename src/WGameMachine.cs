using System.Collections.Generic;

/// <summary>
/// 游戏状态机: runs the added states one after another. Initialize enters the first; once the
/// current state is Complete it is left and the next is entered. The last state stays current.
/// </summary>
public class WGameMachine {

    private List<WState> _waitStates = new List<WState>();
    private WState _currentState;

    public WState currentState { get { return _currentState; } }

    public void AddState(WState state) {
        _waitStates.Add(state);
    }

    public void Initialize() {
        EnterNext();
    }

    void EnterNext() {
        if (_waitStates.Count == 0) {
            return;
        }
        WState next = _waitStates[0];
        //当前状态不允许离开时,下一帧再试
        if (_currentState != null && !_currentState.Leave(next)) {
            return;
        }
        _waitStates.RemoveAt(0);
        WState pre = _currentState;
        _currentState = next;
        next.Enter(pre, null);
    }

    public void DoUpdate() {
        if (_currentState != null) {
            _currentState.DoUpdate();
            if (_currentState.statePhase == EStatePhase.Complete) {
                EnterNext();
            }
        }
    }

    public void DoFixedUpdate() {
        if (_currentState != null) {
            _currentState.DoFixedUpdate();
        }
    }

    public void DoLateUpdate() {
        if (_currentState != null) {
            _currentState.DoLateUpdate();
        }
    }

    public void DoOnGUI() {
        if (_currentState != null) {
            _currentState.DoOnGUI();
        }
    }
}
