/*
 * Drives a UI panel through its open and close phases, loading the prefab on demand. Open on an
 * unloaded panel records the request and calls PreLoad; OnGameObjectLoaded parents and hides the
 * instance and wires the animator, then OnPreLoadOpen replays Open. Opening and closing each play
 * an animation and finish in OnNormalizedTimeUpdate, which calls ToOpened or ToClosed and their
 * hooks. DoUpdate must keep ticking the animator for that callback to arrive.
 */
using System;
using UnityEngine;

/// <summary>
/// 面板: a UI prefab under the canvas. Closed → Opening → Opened → Closing → Closed; the opening and
/// closing steps wait for the WAnimator's normalized time to reach 1. Open loads the prefab first
/// if needed, so it may return before DoStart has run.
/// </summary>
public class WPanel : WLogic {

    private enum EState {
        Closed,
        Opening,
        Opened,
        Closing
    }

    private string _assetName;
    private int _fixDepth;
    private GameObject _gameobject;
    private EState _state = EState.Closed;
    private WAnimator _animator;
    private bool _loading;
    /// <summary>
    /// Holds the callbacks from every PreLoad made while the load is in flight; they run once and
    /// are then dropped.
    /// </summary>
    private Action<WPanel> _onLoaded;
    //加载完成后要打开
    private bool _waitOpen;
    private bool _waitOpenDirect;
    private object[] _waitOpenArgs;

    //DoStart 已执行
    protected bool _init;

    public WPanel(string assetName, int fixDepth = int.MinValue, bool flag = false) {
        _assetName = assetName;
        _fixDepth = fixDepth;
    }

    public int fixDepth {
        get { return _fixDepth; }
    }

    public GameObject gameobject {
        get { return _gameobject; }
    }

    public bool isOpening {
        get { return _state == EState.Opening; }
    }

    public bool isOpened {
        get { return _state == EState.Opened; }
    }

    public bool isClosing {
        get { return _state == EState.Closing; }
    }

    public bool isClosed {
        get { return _state == EState.Closed; }
    }

    //准备资源, 完成后回调(已加载则立即回调)
    public void PreLoad(Action<WPanel> onComplete, params object[] args) {
        if (_gameobject != null) {
            if (onComplete != null) {
                onComplete(this);
            }
            return;
        }
        // Several callers during one load all queue here, but only the first starts
        // LoadGameObject.
        _onLoaded += onComplete;
        if (!_loading) {
            _loading = true;
            LoadGameObject();
        }
    }

    //从面板池异步加载
    protected virtual void LoadGameObject() {
        WEntry.instance.GetLogic<WPanelPool>().GetObjectNoSync(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(_assetName, UIAssetType.Panel),
            (path, obj, args) => OnGameObjectLoaded(obj as GameObject));
    }

    //放到Canvas下, UI层, 隐藏
    protected void OnGameObjectLoaded(GameObject go) {
        _loading = false;
        // The callbacks are taken and cleared before use. On failure they are discarded without
        // being called, so OnPreLoadOpen never replays a pending Open.
        Action<WPanel> onLoaded = _onLoaded;
        _onLoaded = null;
        if (go == null) {
            Debug.LogError(GetType() + " 面板资源加载失败: " + _assetName);
            _state = EState.Closed;
            _waitOpen = false;
            return;
        }
        // The instance stays hidden until Open activates it, so a PreLoad alone shows nothing.
        go.SetActive(false);
        _gameobject = go;
        go.transform.SetParent(WEntry.instance.GetManager<WUIManager>().canvas.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        WTools.SetLayer(go, WDefine.Layer_UI, true);
        _animator = new WAnimator();
        _animator.animator = go.GetComponent<Animator>();
        _animator.onNormalizedTimeUpdate += OnNormalizedTimeUpdate;
        if (onLoaded != null) {
            onLoaded(this);
        }
    }

    public virtual void Open(bool direct = false, params object[] args) {
        if (_gameobject == null) {
            // Repeated Opens before the load ends only overwrite the direct flag and the
            // arguments; the first Open already started the load.
            bool waiting = _waitOpen;
            _state = EState.Opening;
            _waitOpen = true;
            _waitOpenDirect = direct;
            _waitOpenArgs = args;
            if (!waiting) {
                PreLoad(OnPreLoadOpen);
            }
            return;
        }
        if (_state == EState.Opened) {
            return;
        }
        _gameobject.SetActive(true);
        // DoStart runs once, on first activation, so subclasses can look up nodes in the loaded
        // prefab; the language is applied right after.
        if (!_init) {
            DoStart();
            _init = true;
            UpdateLanguage(ClientConfig.LANGUAGE);
        }
        _gameobject.transform.SetAsLastSibling();
        if (direct) {
            ToOpened();
        } else if (_state != EState.Opening) {
            _state = EState.Opening;
            _animator.PlayAnimation(WDefine.Opening);
        }
    }

    void OnPreLoadOpen(WPanel panel) {
        if (_waitOpen) {
            _waitOpen = false;
            // Reset from Opening so that Open plays the opening animation; left as Opening, Open
            // would skip PlayAnimation and nothing would move the panel to Opened.
            _state = EState.Closed;
            Open(_waitOpenDirect, _waitOpenArgs);
        }
    }

    public virtual void Close(bool direct = false) {
        if (_state == EState.Closed) {
            return;
        }
        // Closing during the load clears _waitOpen, so when the prefab arrives OnPreLoadOpen does
        // nothing and the panel stays hidden.
        if (_gameobject == null) {
            //还在加载: 取消打开
            _state = EState.Closed;
            _waitOpen = false;
        } else if (direct) {
            ToClosed();
        } else if (_state != EState.Closing) {
            _state = EState.Closing;
            _animator.PlayAnimation(WDefine.Closing);
        }
    }

    void ToOpened() {
        _state = EState.Opened;
        _animator.PlayAnimation(WDefine.Opened);
        Opened();
    }

    void ToClosed() {
        _state = EState.Closed;
        _animator.PlayAnimation(WDefine.Closed);
        _gameobject.SetActive(false);
        Closed();
    }

    void OnNormalizedTimeUpdate(int stateHash, float normalizedTime) {
        if (normalizedTime < 1) {
            return;
        }
        // The state hash must match the clip for the current phase, so a Closing clip reaching its
        // end cannot complete an opening, and the reverse.
        if (_state == EState.Opening && stateHash == Animator.StringToHash(WDefine.Opening)) {
            ToOpened();
        } else if (_state == EState.Closing && stateHash == Animator.StringToHash(WDefine.Closing)) {
            ToClosed();
        }
    }

    //打开完成
    protected virtual void Opened() {
    }

    //关闭完成
    protected virtual void Closed() {
    }

    //第一次打开时执行一次
    public virtual void DoStart() {
    }

    public virtual void UpdateLanguage(SystemLanguage currentLanguage) {
    }

    public override void DoUpdate() {
        base.DoUpdate();
        // Skipped until the prefab is loaded, since OnGameObjectLoaded creates the animator.
        if (_animator != null && _gameobject != null) {
            _animator.DoUpdate();
        }
    }

    public T GetComponentInNode<T>(string nodeName) where T : Component {
        Transform node = _gameobject != null ? FindNode(_gameobject.transform, nodeName) : null;
        return node != null ? node.GetComponent<T>() : null;
    }

    //深度优先查找节点, 包括根节点
    public static Transform FindNode(Transform root, string nodeName) {
        if (root.name == nodeName) {
            return root;
        }
        // Children are visited in sibling order, each subtree fully before the next, so with
        // duplicate names the first one reached that way wins.
        foreach (Transform child in root) {
            Transform node = FindNode(child, nodeName);
            if (node != null) {
                return node;
            }
        }
        return null;
    }
}
