/// <summary>
/// Five states, READY through LOAD_COMPLETED, with READY as the default value 0.
/// </summary>
public enum BundleUnitState{
READY,
LOADING,
LOAD_BUNDLE,
LOAD_ASSET,
LOAD_COMPLETED}
