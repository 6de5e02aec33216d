/// <summary>
/// 状态/节点的进度阶段
/// </summary>
public enum EStatePhase
{
    /// <summary>
    /// 状态/节点在队列中
    /// </summary>
    Empty,
    /// <summary>
    /// 状态/节点正在执行
    /// </summary>
    Doing,
    /// <summary>
    /// 状态/节点正在中止
    /// </summary>
    Break,
    /// <summary>
    /// 状态/节点执行完毕
    /// </summary>
    Complete
}
