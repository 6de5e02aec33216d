/// <summary>
/// 游戏画质设定
/// </summary>
public enum GameQualityTag
{
    /// <summary>
    /// Quality tiers, from lowest to highest.
    /// </summary>
    Low,
    Medium,
    High,
}
