/// <summary>
/// 游戏面板的基类
/// </summary>
public class CBallPanel : WPanel {

    /// <summary>
    /// Passes its arguments to WPanel unchanged; fixDepth defaults to int.MinValue.
    /// </summary>
    public CBallPanel(string assetName, int fixDepth = int.MinValue, bool flag = false) : base(assetName, fixDepth, flag) {
    }

    //一局结束清理
    public virtual void OnGameClean() {
    }
}
