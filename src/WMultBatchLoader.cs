/*
 * Steps through a list of batch loaders, starting at most one per DoUpdate once the previous
 * batch's requests have drained, and reports weighted progress. Subclasses add batches with
 * AddLoader, then Enter switches to Loading. DoUpdate polls WPoolManager.loadingCount each tick;
 * that count both holds back the next batch and feeds progress.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多批次加载器: runs its batches one after another. Batch N+1 starts only once batch N's action
/// has run and the pools have no load outstanding; then the loader is Completed.
/// </summary>
public class WMultBatchLoader : WLogic {

    private List<WBatchLoader> _loaders = new List<WBatchLoader>();
    private int _nextIndex;
    private float _doneWeight;
    private int _loadingCount;
    private int _peakLoadingCount;
    private EAssetLoaderState _state = EAssetLoaderState.Adding;

    public EAssetLoaderState state { get { return _state; } }

    //0~1, 当前批次按剩余的加载请求估算
    public float progress {
        get {
            if (_state == EAssetLoaderState.Completed) {
                return 1f;
            }
            float total = 0f;
            foreach (WBatchLoader loader in _loaders) {
                total += loader.weight;
            }
            if (total <= 0f) {
                return 0f;
            }
            float current = 0f;
            // Example: weights 1 and 3, with the first batch done so _doneWeight is 1. The second
            // is running with a peak of 4 pending and 1 left: current = 3 × (1 − 1/4) = 2.25, and
            // progress = 3.25 / 4 ≈ 0.81.
            if (_nextIndex > 0 && _peakLoadingCount > 0) {
                current = _loaders[_nextIndex - 1].weight * (1f - (float)_loadingCount / _peakLoadingCount);
            }
            return (_doneWeight + current) / total;
        }
    }

    protected void AddLoader(WBatchLoader loader) {
        _loaders.Add(loader);
    }

    public virtual bool Enter(params object[] args) {
        if (_state == EAssetLoaderState.Loading) {
            return false;
        }
        //再次进入时去掉已经执行过的批次
        _loaders.RemoveRange(0, _nextIndex);
        _nextIndex = 0;
        _doneWeight = 0f;
        _state = EAssetLoaderState.Loading;
        return true;
    }

    public override void DoUpdate() {
        base.DoUpdate();
        if (_state != EAssetLoaderState.Loading) {
            return;
        }
        _loadingCount = WEntry.instance.GetManager<WPoolManager>().loadingCount;
        _peakLoadingCount = Mathf.Max(_peakLoadingCount, _loadingCount);
        // A batch flagged noWait lets the next one start while requests are still pending; at
        // index 0 nothing has run yet, so the first batch starts without waiting.
        if (_nextIndex > 0 && _loadingCount > 0 && !_loaders[_nextIndex - 1].noWait) {
            return;
        }
        if (_nextIndex > 0) {
            _doneWeight += _loaders[_nextIndex - 1].weight;
        }
        if (_nextIndex < _loaders.Count) {
            // Reset so the peak measures only the new batch's requests.
            _peakLoadingCount = 0;
            _loaders[_nextIndex++].Load();
        } else {
            _state = EAssetLoaderState.Completed;
        }
    }
}
