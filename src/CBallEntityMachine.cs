/// <summary>
/// 游戏实体的状态机
/// </summary>
public class CBallEntityMachine : WEntityMachine {

    /// <summary>
    /// Stores the owner through the base; ticking does nothing yet.
    /// </summary>
    public CBallEntityMachine(CBallEntity owner) : base(owner) {
    }
}
