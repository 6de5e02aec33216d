/// <summary>
/// 注册的回调
/// </summary>
public delegate void RegisterCallBack(params object[] args);

/// <summary>
/// 注册的事件
/// </summary>
public delegate void RegisterEvent(params object[] args);
