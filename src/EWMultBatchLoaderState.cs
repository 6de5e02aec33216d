/// <summary>
/// Three states, Waiting, Loading and Complete, with Waiting as the default value 0.
/// </summary>
public enum EWMultBatchLoaderState
{
Waiting,
Loading,
Complete}
