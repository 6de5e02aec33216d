/**
 * 程序更新模式
 */
public enum EAssetsUpdateMode{
    /** 需要请求下载资源 */
    Request,
    /** 自动下载 */
    Auto,
    /** 只在wifi时下载 */
    Wifi,
    /** 不检查更新 */
    Off,
    /** 强制更新, 更新不完整时重试且不能进入游戏 */
    Force
}
