/// <summary>
/// 方便索引
/// </summary>
public enum EResourcesProject {
    /// <summary>
    /// Min and Max bracket the real values for range checks and loops.
    /// </summary>
    Min,
    Resources,
    Max
}
