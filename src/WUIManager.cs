/*
 * Manages UI panels as a logic manager. The constructor finds the Canvas and UICamera children of
 * the WEntry object, hides every canvas child and subscribes to language changes. Opening a panel
 * caches its direct flag and args, adds it to either the dynamic-depth list or the fixed-depth
 * list according to fixDepth, and starts PreLoad; when preload completes, the panel is opened with
 * the cached values and the sibling order is refreshed. Closing removes the panel from its list
 * and its cached data, so a preload that finishes later no longer opens it. DoUpdate drives the
 * panels and fires queued open and close callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.EventSystems;

public class WUIManager : WLogicManager {

    private Camera _uicamera;            //UI系统的相机
    private Font _defaultFont;           //UI文本默认字体
    private RuntimeAnimatorController _defaultAnimatorController;    //面板的默认动画控制器
    private Canvas _canvas;         //游戏的Canvas
    private CanvasScaler _canvasScaler;

    /// <summary>
    /// Requires WEntry.instance to be set. Every child of the canvas is deactivated, so no panel
    /// shows until it is opened.
    /// </summary>
    public WUIManager() {

        //Canvas
        // Find returns null when no child is named "Canvas", so .gameObject throws before the null
        // check below can run; the check only guards the case where the object exists.
        GameObject canvasObj = WEntry.instance.transform.Find("Canvas").gameObject;
        if (canvasObj != null) {
            _canvas = canvasObj.GetComponent<Canvas>();
        }
        if (_canvas != null) {
            foreach (Transform child in _canvas.transform) {
                child.gameObject.SetActive(false);
            }
            _canvasScaler = _canvas.GetComponent<CanvasScaler>();
        }

        //UICamera
        GameObject uiCameraObj = WEntry.instance.transform.Find("UICamera").gameObject;
        if (uiCameraObj != null) {
            _uicamera = uiCameraObj.GetComponent<Camera>();
        }

        //error
        if (_canvas == null) {
            Debug.LogError("缺少UI系统的Canvas组件!");
        }
        if (_uicamera == null) {
            Debug.LogError("UI系统缺少相机!");
        }

        //animator
        _defaultAnimatorController = Resources.Load<RuntimeAnimatorController>("panel_ctl");

        ClientConfig.onLanguageChange += ClientConfig_onLanguageChange;
    }

    //UI系统的相机
    public Camera camera {
        get { return _uicamera; }
    }
        
    //UI文本默认字体
    public Font defaultFont {
        get { return _defaultFont; }
    }

    //面板默认的动画控制器
    public RuntimeAnimatorController defaultAnimatorController {
        get { return _defaultAnimatorController; }
    }

    //UI系统的总开关
    public bool enableUI {
        // Reports false when there is no camera, and the setter is ignored in that case.
        get { return _uicamera != null && _uicamera.enabled; }
        set {
            if (_uicamera != null) {
                _uicamera.enabled = value;
            }
        }
    }

    public Canvas canvas {
        get { return _canvas; }
    }

    public CanvasScaler canvasScaler {
        get { return _canvasScaler; }
    }

    #region

    ~WUIManager() {
        ClientConfig.onLanguageChange -= ClientConfig_onLanguageChange;
    }

    void ClientConfig_onLanguageChange(SystemLanguage language) {
        // Only panels whose gameobject already exists get the new language; panels not yet loaded
        // are skipped.
        WPanel tempPanel;
        for (int i = 0, size = _logicDictKeyList.Count; i < size; i++) {
            tempPanel = _logicDict[_logicDictKeyList[i]] as WPanel;
            if (tempPanel != null && tempPanel.gameobject != null) {
                tempPanel.UpdateLanguage(language);
            }
        }
    }

    #endregion

    #region 管理器托管的通知

    //等待打开的界面信息
    Dictionary<WPanel, bool> _waitOpenDirectDict = new Dictionary<WPanel, bool>();
    /// <summary>
    /// Callback lists keyed by panel, consumed and removed in DoUpdate once the panel reaches the
    /// opened or closed state.
    /// </summary>
    Dictionary<WPanel, List<Action<WPanel>>> _waitOpenCallBackListDict = new Dictionary<WPanel, List<Action<WPanel>>>();
    Dictionary<WPanel, List<Action<WPanel>>> _waitClosedCallBackListDict = new Dictionary<WPanel, List<Action<WPanel>>>();
    Dictionary<WPanel, object[]> _waitOpenArgsDict = new Dictionary<WPanel, object[]>();
  
    //动态深度集合
    List<WPanel> _dynamicDepthPanelList = new List<WPanel>();
    //固定深度的界面集合
    List<WPanel> _fixDepthPanelList = new List<WPanel>();
 
    //加载一个界面
    void OpenPanel(WPanel panel, bool direct, Action<WPanel> callBack = null, params object[] args) {
        if (panel != null) {
            //缓存一个界面打开时的回调
            if (callBack != null) {
                // The callback is queued before the duplicate check, so a repeated open request
                // made while the first is pending still has its callback fired when the panel
                // opens.
                if (!_waitOpenCallBackListDict.ContainsKey(panel)) {
                    _waitOpenCallBackListDict.Add(panel, new List<Action<WPanel>>());
                }
                _waitOpenCallBackListDict[panel].Add(callBack);
            }
            // A fixDepth of int.MinValue marks a dynamic-depth panel; any other value places the
            // panel in the fixed-depth list.
            if (panel.fixDepth == int.MinValue) {
                //放入动态列表管理
                if (!_dynamicDepthPanelList.Contains(panel)) {
                    //缓存一些信息
                    if (!_waitOpenDirectDict.ContainsKey(panel)) {
                        _waitOpenDirectDict.Add(panel, false);
                    }
                    _waitOpenDirectDict[panel] = direct;
                    if (!_waitOpenArgsDict.ContainsKey(panel)) {
                        _waitOpenArgsDict.Add(panel, null);
                    }
                    _waitOpenArgsDict[panel] = args;
                    _dynamicDepthPanelList.Add(panel);
                    //准备资源
                    panel.PreLoad(OnPanelPreLoadComplete, args);
                } else {
                    // A panel already in the list is not preloaded again; only its state flags are
                    // logged.
                    Debug.LogWarning(panel.GetType() + " isOpening? " + panel.isOpening + " isOpened? " + panel.isOpened + " isClosing? " + panel.isClosing + " isClosed? " + panel.isClosed);
                }
            } else  {
                //放入固定深度列表管理
                if (!_fixDepthPanelList.Contains(panel)) {
                    //缓存一些信息
                    if (!_waitOpenDirectDict.ContainsKey(panel)) {
                        _waitOpenDirectDict.Add(panel, false);
                    }
                    _waitOpenDirectDict[panel] = direct;
                    if (!_waitOpenArgsDict.ContainsKey(panel)) {
                        _waitOpenArgsDict.Add(panel, null);
                    }
                    _waitOpenArgsDict[panel] = args;
                    _fixDepthPanelList.Add(panel);
                    //准备资源
                    panel.PreLoad(OnPanelPreLoadComplete, args);
                } else {
                    Debug.LogWarning(panel.GetType() + " isOpening? " + panel.isOpening + " isOpened? " + panel.isOpened + " isClosing? " + panel.isClosing + " isClosed? " + panel.isClosed);
                }
            }
        }
    }

    //一个面板资源加载完成
    void OnPanelPreLoadComplete(WPanel panel) {
        // The list check skips panels removed by ClosePanel before preload finished. Open is
        // called only for a closed or closing panel, yet the cached direct flag and args are
        // dropped and the sibling order is refreshed in every case.
        if (_dynamicDepthPanelList.Contains(panel) || _fixDepthPanelList.Contains(panel)) {
            if (panel.isClosed || panel.isClosing) {
                panel.Open(_waitOpenDirectDict[panel], _waitOpenArgsDict[panel]);
            }
            _waitOpenDirectDict.Remove(panel);
            _waitOpenArgsDict.Remove(panel);
            UpdatePanelSibling();
        }
    }

    //关闭一个界面
    void ClosePanel(WPanel panel, bool direct = false, Action<WPanel> callback = null) {
        if (panel != null) {
            //缓存一个界面关闭后的回调
            if (callback != null) {
                if (!_waitClosedCallBackListDict.ContainsKey(panel)) {
                    _waitClosedCallBackListDict.Add(panel, new List<Action<WPanel>>());
                }
                _waitClosedCallBackListDict[panel].Add(callback);
            }
            // A panel still preloading is only removed from its list, which makes
            // OnPanelPreLoadComplete ignore it; Close runs only if the panel is opened or opening.
            if (_dynamicDepthPanelList.Contains(panel)) {
                //玩家手动关闭界面,但此时界面资源还没加载完成
                _dynamicDepthPanelList.Remove(panel);
                if (panel.isOpened || panel.isOpening) {
                    panel.Close(direct);
                }
            } else if (_fixDepthPanelList.Contains(panel)) {
                _fixDepthPanelList.Remove(panel);
                if (panel.isOpened || panel.isOpening) {
                    panel.Close(direct);
                }
            }
            // Drops the cached open data, so a pending open leaves nothing behind.
            if (_waitOpenArgsDict.ContainsKey(panel)) {
                _waitOpenArgsDict.Remove(panel);
            }
            if (_waitOpenDirectDict.ContainsKey(panel)) {
                _waitOpenDirectDict.Remove(panel);
            }
        }
    }

    //聚焦
    void FocusPanel(WPanel target) {
        // Focus affects only dynamic-depth panels and does nothing for a single entry. For
        // example, [A,B,C] focused on A becomes [B,C,A], putting A last among the dynamic panels,
        // while fixed-depth panels still follow it.
        if (_dynamicDepthPanelList.Contains(target) && _dynamicDepthPanelList.Count != 1) {
            if (_dynamicDepthPanelList[_dynamicDepthPanelList.Count - 1] != target) {
                _dynamicDepthPanelList.Remove(target);
                _dynamicDepthPanelList.Add(target);
                UpdatePanelSibling();
            }
        }
    }
    
    //更新渲染层级
    void UpdatePanelSibling() {
        //渲染层级
        for (int i = 0, size = _dynamicDepthPanelList.Count; i < size; i++) {
            // Each SetAsLastSibling moves the panel to the end, so the final sibling order matches
            // list order, with all dynamic panels before all fixed ones; later siblings in Unity
            // UI draw on top.
            if (_dynamicDepthPanelList[i].gameobject != null) {
                _dynamicDepthPanelList[i].gameobject.transform.SetAsLastSibling();
            }
        }
        for (int i = 0, size = _fixDepthPanelList.Count; i < size; i++) {
            if (_fixDepthPanelList[i].gameobject != null) {
                _fixDepthPanelList[i].gameobject.transform.SetAsLastSibling();
            }
        }
    }

    #endregion

    #region   打开和关闭界面

    //直接打开一个界面(使用Type)
    public void OpenPanel(Type panelType, bool direct = false, Action<WPanel> callBack = null, params object[] args) {
        // Resolves through this manager's own GetLogic, whereas GetPanel<T> searches every manager
        // via WEntry.
        WPanel panel = GetPanel(panelType);
        if (panel != null) {
            OpenPanel(panel, direct, callBack, args);
        } else {
            Debug.LogError(panelType + ",未注册，无法打开!");
        }
    }

    //直接打开一个界面(使用泛型)
    public void OpenPanel<T>(bool direct = false, Action<WPanel> callBack = null, params object[] args) where T : WPanel, new() {
        WPanel panel = GetPanel<T>();
        if (panel != null) {
            OpenPanel(panel, direct, callBack, args);
        } else {
            Debug.LogError(typeof(T) + ",未注册，无法打开!");
        }
    }

    //关闭一个界面(泛型)
    public void ClosePanel<T>(bool direct = false, Action<WPanel> callback = null) where T : WPanel, new() {
        WPanel panel = GetPanel<T>();
        if (panel != null) {
            ClosePanel(panel, direct, callback);
        } else {
            Debug.LogError("关闭一个未注册的界面," + typeof(T));
        }
    }

    //聚焦一个界面(泛型)
    public void FocusPanel<T>() where T : WPanel, new() {
        FocusPanel(GetPanel<T>());
    }

    public void FocusPanel(Type t) {
        // A null or non-panel result gives a null target, which is in no list, so nothing changes.
        FocusPanel(WEntry.instance.GetLogic(t) as WPanel);
    }

    //关闭一个界面（使用Type）
    public void ClosePanel(Type t, bool direct = false, Action<WPanel> callback = null) {
        WPanel panel = WEntry.instance.GetLogic(t) as WPanel;
        if (panel != null) {
            ClosePanel(panel, direct, callback);
        } else if (t != null) {
            Debug.LogError("关闭一个未注册的界面," + t);
        } else {
            Debug.LogError("关闭一个未注册的界面!");
        }
    }

    //关闭多个(types)界面
    public void ClosePanel(Type[] types, bool except = false) {
        // With except false, only panels whose type is in types are closed; with except true,
        // every other panel is closed. Closing is always direct. For example, types {A} with
        // registered A and B closes A, or B when except is true.
        for (int i = 0, size = _logicDictKeyList.Count; i < size; i++) {
            if (System.Array.IndexOf(types, _logicDictKeyList[i]) != -1) {
                if (!except) {
                    ClosePanel(_logicDictKeyList[i], true, null);
                }
            } else if (except) {
                ClosePanel(_logicDictKeyList[i], true, null);
            }
        }
    }

    // 使用泛型获取界面(只有面板在被使用时才初始化)
    public T GetPanel<T>() where T : WPanel, new() {
        return WEntry.instance.GetLogic<T>();
    }

    // 使用Type获取界面(只有面板在被使用时才初始化)
    public WPanel GetPanel(Type t) {
        return GetLogic(t) as WPanel;
    }

    //判断一个界面是否正在打开
    public bool IsPanelWillOpened<T>() where T : WPanel, new(){
        return IsPanelWillOpened(GetPanel<T>());
    }
    public bool IsPanelWillOpened(WPanel target) {
        // A panel stays in its list from the open request until it is closed, so this also returns
        // true for a panel that is fully open.
        if (_dynamicDepthPanelList.Contains(target)) {
            return true;
        }
        if(_fixDepthPanelList.Contains(target)) {
            return true;
        }
        return false;
    }

    //判断一个界面是否处于某个深度集合的最顶层
    public bool IsPanelOnTop<T>(bool containFixDepth = true) where T : WPanel, new() {
        return IsPanelOnTop(GetPanel<T>(), containFixDepth);
    }
     public bool IsPanelOnTop(WPanel target, bool containFixDepth = true) {
        if (target == null) {
            return false;
        }
        // With containFixDepth true, the fixed list is checked when it has entries, since its
        // panels lie above the dynamic ones; otherwise the dynamic list decides.
        if (containFixDepth) {
            if (_fixDepthPanelList.Count != 0) {
                return (_fixDepthPanelList[_fixDepthPanelList.Count - 1] == target);
            }
        }
        // For example, with fixed [F] and dynamic [D], IsPanelOnTop(D) is false by default but
        // true when containFixDepth is false.
        if (_dynamicDepthPanelList.Count != 0) {
            return (_dynamicDepthPanelList[_dynamicDepthPanelList.Count - 1] == target);
        }
        return false;
    }

    #endregion

    //触摸或鼠标是否在UI上
    public bool IsTouchOrMouseOnUI() {
        // Depends on EventSystem.current being present in the scene.
        if (EventSystem.current.IsPointerOverGameObject()) {
            return true;
        }

        return false;
    }

    #region 管理器回调

    //所有需要每帧执行一次的面板
    WPanel tempPanel;
    List<Action<WPanel>> tempCallBackList;

    //帧执行
    public override void DoUpdate() {
        // Panel DoUpdate runs for every panel not in the closed state, including ones still
        // opening or closing.
        for (int i = 0, size = _logicDictKeyList.Count; i < size; i++) {
            tempPanel = _logicDict[_logicDictKeyList[i]] as WPanel;
            if (tempPanel != null) {
                if (!tempPanel.isClosed) {
                    tempPanel.DoUpdate();
                }
                if (tempPanel.isOpened) {
                    if (_waitOpenCallBackListDict.TryGetValue(tempPanel, out tempCallBackList)) {
                        // The entry is removed before invoking, so a callback that queues a new
                        // callback for the same panel starts a fresh list that fires on a later
                        // frame.
                        _waitOpenCallBackListDict.Remove(tempPanel);
                        for (int j = 0, num = tempCallBackList.Count; j < num; j++) {
                            tempCallBackList[j](tempPanel);
                        }
                    }
                } else if (tempPanel.isClosed) {
                    // Close callbacks fire on the first frame the panel reports isClosed.
                    if (_waitClosedCallBackListDict.TryGetValue(tempPanel, out tempCallBackList)) {
                        _waitClosedCallBackListDict.Remove(tempPanel);
                        for (int j = 0, num = tempCallBackList.Count; j < num; j++) {
                            tempCallBackList[j](tempPanel);
                        }
                    }
                }
            }
        }
    }

    //帧执行
    public override void DoLateUpdate() {
        for (int i = 0, size = _logicDictKeyList.Count; i < size; i++) {
            tempPanel = _logicDict[_logicDictKeyList[i]] as WPanel;
            if (tempPanel != null && !tempPanel.isClosed) {
                tempPanel.DoLateUpdate();
            }
        }
    }

    //画出GUI
    public override void DoOnGUI() {
        for (int i = 0, size = _logicDictKeyList.Count; i < size; i++) {
            tempPanel = _logicDict[_logicDictKeyList[i]] as WPanel;
            if (tempPanel != null && !tempPanel.isClosed) {
                tempPanel.DoOnGUI();
            }
        }
    }

    #endregion

    #region 获取资源地址
    /// <summary>
    /// 获取界面资源短路径（全小写）
    /// 例如：bundle_resources/assets/wpanels/p_hall.prefab.bundle
    /// </summary>
    /// <param name="assetName">文件名字</param>
    /// <param name="assetType">资源类型</param>
    /// <returns></returns>
    public virtual string GetUIAssetShortPath(string assetName, UIAssetType assetType) {
        // The final ToLower also lowercases the folder name and assetName, so for Panel, "P_Hall"
        // ends as ".../p_hall.prefab" plus BUNDLE_SUFFIX; any other asset type yields just the
        // lowercased assetName plus the suffix.
        string path = string.Empty;
        switch (assetType) {
        case UIAssetType.Panel:
            path = WDefine.project_resources_bundle_folder_name + "/" + WDefine.panel_prefab_root.ToLower() + "/" + assetName + ".prefab";
            break;
        case UIAssetType.Component:
            path = WDefine.project_resources_bundle_folder_name + "/" + WDefine.component_prefab_root.ToLower() + "/" + assetName + ".prefab";
            break;
        case UIAssetType.Atlas:
            path = WDefine.project_resources_bundle_folder_name + "/" + WDefine.atlas_prefab_root.ToLower() + "/" + assetName + ".prefab";
            break;
        case UIAssetType.UIEffect:
            path = WDefine.project_resources_bundle_folder_name + "/" + WDefine.effect_prefab_root.ToLower() + "/" + assetName + ".prefab";
            break;
        default:
            path = assetName;
            break;
        }
        return (path.ToLower() + WDefine.BUNDLE_SUFFIX);
    }
    #endregion
}
