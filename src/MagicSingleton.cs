using UnityEngine;

/// <summary>
/// MonoBehaviour 单例: finds the object named after T or makes it, adds T if missing, and keeps
/// it across scene loads.
/// </summary>
public class MagicSingleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T _instance;

    public static T Instance {
        get {
            if (_instance == null) {
                GameObject go = GameObject.Find(typeof(T).Name);
                if (go == null) {
                    go = new GameObject(typeof(T).Name);
                }
                _instance = go.GetComponent<T>();
                if (_instance == null) {
                    _instance = go.AddComponent<T>();
                }
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }
}
