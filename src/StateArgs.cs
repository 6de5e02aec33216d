/// <summary>
/// 状态切换时传递的参数
/// </summary>
public class StateArgs {
}
