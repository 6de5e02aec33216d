/*
 * Wraps one pooled UI component instance: the constructor takes it from WComponentPool
 * synchronously and places it under the given parent, and DoClean hands it back. GetObject does
 * not wait, so the prefab must already be loaded; otherwise _gameObject stays null and the node
 * lookups return null.
 */
using UnityEngine;

/// <summary>
/// 池化的UI组件: takes an instance from WComponentPool at once (subclasses look nodes up right
/// after) and gives it back when cleaned.
/// </summary>
public class WPoolUIComponent : WLogic {

    private GameObject _gameObject;
    private bool _retrieved;

    public WPoolUIComponent(string componentName, Transform parent) {
        _gameObject = WEntry.instance.GetLogic<WComponentPool>().GetObject(WEntry.instance.GetManager<WUIManager>().GetUIAssetShortPath(componentName, UIAssetType.Component));
        if (_gameObject != null) {
            Transform t = _gameObject.transform;
            // Resetting the local values after SetParent puts the instance at the parent's origin,
            // whatever transform it had before.
            t.SetParent(parent);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            _gameObject.SetActive(true);
        }
    }

    public GameObject gameObject {
        get { return _gameObject; }
    }

    public T GetComponentInNode<T>(string nodeName) where T : Component {
        Transform node = _gameObject != null ? WPanel.FindNode(_gameObject.transform, nodeName) : null;
        return node != null ? node.GetComponent<T>() : null;
    }

    //回收到组件池
    public override void DoClean() {
        // Because of _retrieved, repeated DoClean calls return the instance only once.
        if (_gameObject != null && !_retrieved) {
            _retrieved = true;
            WEntry.instance.GetLogic<WComponentPool>().RetrieveObject(_gameObject);
        }
        base.DoClean();
    }
}
