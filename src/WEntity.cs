/*
 * An entity owns a root GameObject, taken from WGameObjectPool when one exists, and at most one
 * model loaded asynchronously from its WEntityPool. LoadGameObject records the requested path. The
 * load callback attaches the model only if the entity is alive, the path is still the latest, and
 * no model is attached yet; otherwise it returns the object to the pool. DoDestroy returns the
 * model first and then the root.
 */
using UnityEngine;

/// <summary>
/// 实体: an empty root (transform) that exists at once, with the model (loadGameobject) loaded
/// through the entity pool later and parented under it.
/// </summary>
public class WEntity : WLogic {

    private WEntityPool _pool;
    private Transform _transform;
    private GameObject _loadGameobject;
    private Collider2D _collider2D;
    private WEntityMachine _machine;
    //正在加载的模型路径, 其他路径的回调已过期
    private string _loadPath;

    protected WEntity(WEntityPool pool, bool flag) {
        _pool = pool;
        WGameObjectPool rootPool = WEntry.instance.GetLogic<WGameObjectPool>();
        GameObject root = rootPool != null ? rootPool.GetObject("") : null;
        if (root == null) {
            root = new GameObject(GetType().Name);
        }
        // A pooled root may carry an old name, layer and transform, so all of them are reset here.
        root.name = GetType().Name;
        root.layer = WDefine.Layer_Default;
        _transform = root.transform;
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        _transform.localScale = Vector3.one;
        root.SetActive(true);
        _machine = CreateMachine();
    }

    public Transform transform {
        get { return _transform; }
    }

    public GameObject loadGameobject {
        get { return _loadGameobject; }
    }

    public Collider2D collider2D {
        get { return _collider2D; }
    }

    //异步加载模型
    protected void LoadGameObject(string path) {
        // Recording the path before the request makes any earlier pending callback stale.
        _loadPath = path;
        _pool.GetObjectNoSync(path, OnGameObjectLoaded);
    }

    void OnGameObjectLoaded(string path, Object obj, object[] args) {
        GameObject go = obj as GameObject;
        if (go == null) {
            return;
        }
        // For example, LoadGameObject("a") then LoadGameObject("b"): the callback for "a" arrives
        // with a path other than "b", so its object goes back to the pool. Two requests for the
        // same path attach the first arrival and return the second.
        if (isDestroyed || path != _loadPath || _loadGameobject != null) {//过期回收
            _pool.RetrieveObject(go);
            return;
        }
        _loadGameobject = go;
        Transform t = go.transform;
        // The model keeps its own scale but is placed at the root's origin with no rotation.
        Vector3 scale = t.localScale;
        t.SetParent(_transform);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = scale;
        go.SetActive(true);
        // Takes the first Collider2D in the model or its children; this stays null when there is
        // none.
        _collider2D = go.GetComponentInChildren<Collider2D>();
        InitGameObject();
    }

    //模型加载完成
    protected virtual void InitGameObject() {
    }

    //模型放回池中
    protected virtual void CleanGameObject() {
        if (_loadGameobject != null) {
            _pool.RetrieveObject(_loadGameobject);
        }
        _loadGameobject = null;
        _collider2D = null;
        // Clearing the path makes a load still pending at clean time go back to the pool when it
        // arrives.
        _loadPath = null;
    }

    protected virtual WEntityMachine CreateMachine() {
        return new WEntityMachine(this);
    }

    public override void DoUpdate() {
        base.DoUpdate();
        if (_machine != null) {
            _machine.DoUpdate();
        }
    }

    //先清理(模型还在), 再回收模型和根节点
    public override void DoDestroy() {
        // The flag is read before base.DoDestroy sets it, so a second call only gets the base
        // warning and nothing is returned to a pool twice.
        bool destroyed = isDestroyed;
        base.DoDestroy();
        if (destroyed) {
            return;
        }
        CleanGameObject();
        WGameObjectPool rootPool = WEntry.instance.GetLogic<WGameObjectPool>();
        if (rootPool != null) {
            // With a root pool the root is returned to it; without one the root is destroyed.
            rootPool.RetrieveObject(_transform.gameObject);
        } else {
            Object.Destroy(_transform.gameObject);
        }
    }
}
