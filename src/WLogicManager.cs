using System;
using System.Collections.Generic;

/// <summary>
/// 逻辑管理器: a registry of logic objects keyed by type, in the order they were added, each made
/// when first asked for. The Do* calls forward to every logic made so far.
/// </summary>
public class WLogicManager {

    protected Dictionary<Type, WLogic> _logicDict = new Dictionary<Type, WLogic>();
    protected List<Type> _logicDictKeyList = new List<Type>();

    public virtual void Initialize() {
    }

    protected void AddLogic<T>() where T : WLogic, new() {
        Type type = typeof(T);
        if (!_logicDict.ContainsKey(type)) {
            _logicDict.Add(type, null);
            _logicDictKeyList.Add(type);
        }
    }

    public T GetLogic<T>() where T : WLogic {
        return GetLogic(typeof(T)) as T;
    }

    //只有逻辑在被使用时才初始化
    public WLogic GetLogic(Type t) {
        for (int i = 0, size = _logicDictKeyList.Count; i < size; i++) {
            Type key = _logicDictKeyList[i];
            if (key == t || key.IsSubclassOf(t)) {
                if (_logicDict[key] == null) {
                    _logicDict[key] = (WLogic)Activator.CreateInstance(key);
                }
                return _logicDict[key];
            }
        }
        return null;
    }

    public virtual void DoUpdate() {
        Each(logic => logic.DoUpdate());
    }

    public virtual void DoFixedUpdate() {
        Each(logic => logic.DoFixedUpdate());
    }

    public virtual void DoLateUpdate() {
        Each(logic => logic.DoLateUpdate());
    }

    public virtual void DoOnGUI() {
        Each(logic => logic.DoOnGUI());
    }

    //已经创建的逻辑, 按添加顺序
    private void Each(Action<WLogic> action) {
        for (int i = 0; i < _logicDictKeyList.Count; i++) {
            WLogic logic = _logicDict[_logicDictKeyList[i]];
            if (logic != null) {
                action(logic);
            }
        }
    }
}
