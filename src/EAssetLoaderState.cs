/// <summary>
/// MultBatchLoader 的状态
/// </summary>
public enum EAssetLoaderState
{
    /// <summary>
    /// Loader stages, in order.
    /// </summary>
    Adding,
    Loading,
    Initing,
    Completed
}
