/// <summary>
/// 状态/帧事件节点的状态层级
/// </summary>
public enum EStateLevel
{
    /// <summary>
    /// 主干状态
    /// </summary>
    Trunk,
    /// <summary>
    /// 分支状态
    /// </summary>
    Branch
}
