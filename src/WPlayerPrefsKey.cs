/// <summary>
/// PlayerPrefs 的 键
/// </summary>
public enum WPlayerPrefsKey
{
    /// <summary>
    /// Names are used as PlayerPrefs keys, so renaming one loses the saved value.
    /// </summary>
    StartUpTimes,

    /// <summary>
    /// 全局音量
    /// </summary>
    Global_volume,
    /// <summary>
    /// 音乐音量
    /// </summary>
    Music_volume,
    /// <summary>
    /// 音效
    /// </summary>
    Effect_volume,
    /// <summary>
    /// 上次的 manifest 的码
    /// </summary>
    Pre_manifest_version_code,
    /// <summary>
    /// 最近一个有效的完整 manifest 版本 (用于判断 每个version.txt 太小可能不是有效的 manifest)
    /// </summary>
    Valid_full_manifest_version_code,
    /// <summary>
    /// 上一次的语言类型
    /// </summary>
    Pre_language,
}
