/// <summary>
/// 游戏状态: a state run by the game machine.
/// </summary>
public class WGameState : WState {

    protected WGameMachine _machine;

    public WGameState(WGameMachine machine) {
        _machine = machine;
    }
}
