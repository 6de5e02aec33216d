/*
 * Hands out inactive instances of prefabs loaded by the base pool and reuses returned ones.
 * GetObject takes one from the path's idle queue or builds one through NewInstance, recording
 * which path each new instance belongs to. RetrieveObject uses that record to queue the instance
 * again. Take and Prepare route the base pool's requests through GetObject.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 实例池: hands out instances of the loaded prefab, kept inactive while pooled and named like the
/// prefab (no "(Clone)").
/// </summary>
public class WPrefabPool : WPool {

    private Dictionary<string, Queue<GameObject>> _idle = new Dictionary<string, Queue<GameObject>>();
    private Dictionary<GameObject, string> _inst2path = new Dictionary<GameObject, string>();

    //同步获取一个实例(未激活), 资源未加载时立即加载
    public GameObject GetObject(string path) {
        // Load runs synchronously here, so the bundle must already be downloaded; otherwise this
        // returns null.
        if (!Load(path)) {
            Debug.LogError("资源未加载完成: " + path);
            return null;
        }
        Queue<GameObject> queue;
        // Skips queued instances that were destroyed elsewhere.
        while (_idle.TryGetValue(path, out queue) && queue.Count > 0) {
            GameObject idle = queue.Dequeue();
            if (idle != null) {
                return idle;
            }
        }
        GameObject go = NewInstance(path);
        if (go != null) {
            _inst2path[go] = path;
        }
        return go;
    }

    protected virtual GameObject NewInstance(string path) {
        GameObject prefab = GetAsset(path) as GameObject;
        if (prefab == null) {
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.name = prefab.name;
        go.SetActive(false);
        return go;
    }

    //放回池中; 不是本池的实例直接销毁
    public override void RetrieveObject(UnityEngine.Object obj) {
        GameObject go = obj as GameObject;
        string path;
        if (go == null) {
            return;
        }
        if (!_inst2path.TryGetValue(go, out path)) {
            UnityEngine.Object.Destroy(go);
            return;
        }
        Transform t = go.transform;
        // Unparenting keeps the world scale, which changes localScale, so the scale is saved first
        // and restored afterwards.
        Vector3 scale = t.localScale;
        go.SetActive(false);
        t.SetParent(null);
        t.localScale = scale;
        Queue<GameObject> queue;
        if (!_idle.TryGetValue(path, out queue)) {
            _idle.Add(path, queue = new Queue<GameObject>());
        }
        // Keeps one instance from being queued twice when it is returned twice.
        if (!queue.Contains(go)) {
            queue.Enqueue(go);
        }
    }

    protected override UnityEngine.Object Take(string path) {
        return GetObject(path);
    }

    //预加载: 池中至少备好 count 个实例
    protected override UnityEngine.Object Prepare(string path, uint count) {
        List<GameObject> list = new List<GameObject>();
        // Taking all count instances before returning any forces new ones to be built. Example:
        // with 1 idle and count 3, one is reused, two are built, and 3 end up idle.
        for (uint i = 0; i < count; i++) {
            list.Add(GetObject(path));
        }
        foreach (GameObject go in list) {
            RetrieveObject(go);
        }
        return GetAsset(path);
    }

    //销毁池中闲置的实例, 已交出的实例不受影响
    public override void DoClean() {
        foreach (Queue<GameObject> queue in _idle.Values) {
            foreach (GameObject go in queue) {
                if (go != null) {
                    UnityEngine.Object.Destroy(go);
                }
            }
        }
        _idle.Clear();
        // With the record cleared, instances handed out earlier are destroyed rather than pooled
        // when they come back.
        _inst2path.Clear();
        base.DoClean();
    }
}
