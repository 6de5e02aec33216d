/**
 * 程序运行配置枚举
 */
public enum ConfigKey
{
	/** 配置默认值 */
	NONE,

	/** 游戏服务器IP地址 */
	GAME_SERVER_IP,

	/** 游戏服务器端口地址 */
	GAME_SERVER_PORT,

	/** cdn服务地址 */
	CDN,

	/** 资源下载策略 true 手动下载,false 自动下载*/
	UPDATE_MODE,

	/** 是否是加密模式 */
	ASSETS_ENCRYPT,

	/** www加载同步的数量 */
	WWW_SYNC_NUM,

	/** 是否显示Log面板 */
	SHOW_LOG,

	/** 是否显示GUI界面 */
	SHOW_GUI,

	/** 时间的缩放倍数 */
	TIME_SCALE,

	/** 是否清除bundle缓存 */
	CLEAN_CACHE,

	/** 强制设置语言类型 */
	FORCE_LANGUAGE,
}
