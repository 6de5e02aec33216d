using System;

/// <summary>
/// 一批加载: its action queues pool loads; the weight is its share of the loader's progress.
/// With noWait the next batch does not wait for those loads.
/// </summary>
public class WBatchLoader {

    private float _weight;
    private Action _loadAction;
    private bool _noWait;

    public WBatchLoader(float weight, Action loadAction, bool noWait) {
        _weight = weight;
        _loadAction = loadAction;
        _noWait = noWait;
    }

    public float weight { get { return _weight; } }

    public bool noWait { get { return _noWait; } }

    public void Load() {
        if (_loadAction != null) {
            _loadAction();
        }
    }
}
