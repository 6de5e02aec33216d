using UnityEngine;

/// <summary>
/// 相机逻辑: wraps a camera; with null it makes its own GameObject with a Camera. DoDestroy
/// destroys that GameObject.
/// </summary>
public class WCamera : WLogic {

    private GameObject _gameObject;
    private Camera _camera;

    public GameObject gameObject { get { return _gameObject; } }

    public Camera camera { get { return _camera; } }

    public WCamera(Camera camera) {
        if (camera == null) {
            _gameObject = new GameObject("WCamera");
            _camera = _gameObject.AddComponent<Camera>();
        } else {
            _camera = camera;
            _gameObject = camera.gameObject;
        }
    }

    public override void DoDestroy() {
        if (!isDestroyed) {
            GameObject.DestroyImmediate(_gameObject);
        }
        base.DoDestroy();
    }
}
