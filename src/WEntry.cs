/*
 * Boots the game as a single persistent MonoBehaviour. On Start it loads the client config file
 * asynchronously, then registers logic managers through the AddAllManager hook, initializes them,
 * creates and initializes the game state machine, and finally calls the Initialize hook. Until the
 * state machine exists, the Unity update callbacks do nothing; after that, each callback forwards
 * to the machine first and then to every manager in registration order. Managers live in a
 * dictionary keyed by type, plus a list that fixes the order for the update loops and lookups.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class WEntry : MonoBehaviour {
	
	/// <summary>
	/// Set by the first instance to wake; any later WEntry is destroyed in Awake.
	/// </summary>
	private static WEntry _instance;
	private WGameMachine _gameMachine; 

	private Dictionary<System.Type, WLogicManager> _type2LogicManagerDict = new Dictionary<System.Type, WLogicManager>();
	/// <summary>
	/// Keeps AddManager order, which every update loop and lookup below follows.
	/// </summary>
	private List<System.Type> _typesList = new List<System.Type>();

    //单例
    public static WEntry instance { get { return _instance; } }
    public WGameMachine gameMachine { get { return _gameMachine; } }

    virtual protected void Awake() {
		if (_instance == null) {
			_instance = this;
            DontDestroyOnLoad(this.gameObject);
		} else {
            // A duplicate component on the same GameObject removes only itself, while a duplicate
            // on another object destroys that whole object, so the kept instance's object
            // survives.
            if (_instance.gameObject == gameObject) {
                DestroyImmediate(this);
                Debug.LogWarning("只允许挂载一个 " + GetType());
            } else {
				DestroyImmediate (gameObject);
                Debug.LogWarning("只允许存在一个 " + GetType());
			}
		}
	}

    virtual protected void Start() {
        StartCoroutine(LoadClientConfig());
    }


	virtual protected void Update() {
		// _gameMachine is assigned only at the end of LoadClientConfig, so this guard keeps
		// managers from being updated before they are initialized.
		if (_gameMachine != null) {
			_gameMachine.DoUpdate();
            for (int i = 0, size = _typesList.Count; i < size; i++) {
                _type2LogicManagerDict[_typesList[i]].DoUpdate();
            }
		}
	}
	
	virtual protected void FixedUpdate() {
		if (_gameMachine != null) {
			_gameMachine.DoFixedUpdate();
            for (int i = 0, size = _typesList.Count; i < size; i++) {
                _type2LogicManagerDict[_typesList[i]].DoFixedUpdate();
            }
        }
    }
	
	virtual protected void LateUpdate() {
		if (_gameMachine != null) {
			_gameMachine.DoLateUpdate();
            for (int i = 0, size = _typesList.Count; i < size; i++) {
                _type2LogicManagerDict[_typesList[i]].DoLateUpdate();
            }
        }
    }
	
	virtual protected void OnGUI() {
        // GUI forwarding is additionally gated by ClientConfig.SHOW_GUI.
        if (ClientConfig.SHOW_GUI) { 
            if (_gameMachine != null) {
			    _gameMachine.DoOnGUI();
                for (int i = 0, size = _typesList.Count; i < size; i++) {
                    _type2LogicManagerDict[_typesList[i]].DoOnGUI();
                }
            }
        }
	}

    /// <summary>
    /// 加载游戏配置
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadClientConfig() {
        //加载主配置文件
        WWW www = new WWW(ClientConfig.CONFIG_FILE_PATH);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            string configString = Encoding.UTF8.GetString(www.bytes);
            ClientConfig.Init(configString);
        } else {
            // On a failed load the config is initialized with an empty string, so startup still
            // continues with managers and state machine.
            ClientConfig.Init(string.Empty);
            Debug.LogError("游戏配置 " + ClientConfig.CONFIG_FILE_PATH + " 加载失败!");
        }
        www.Dispose();
        www = null;

        //添加管理器
        AddAllManager();

        //初始化所有管理器
        foreach (WLogicManager manager in _type2LogicManagerDict.Values) {
            // Managers are initialized before the state machine is created, so the machine's
            // Initialize finds them ready.
            manager.Initialize();
        }

        //创建游戏状态机
        _gameMachine = CreateGameMachine();
        _gameMachine.Initialize();

        //初始化入口
        Initialize();
    }

    /// <summary>
    /// 添加所有的管理器
    /// </summary>
    virtual protected void AddAllManager() {
    }

    /// <summary>
    /// Override to supply a WGameMachine subclass.
    /// </summary>
    virtual protected WGameMachine CreateGameMachine() {
        return new WGameMachine();
    }

    //初始化入口
	virtual protected void Initialize() {
    }
	
    //添加一个管理器
    protected void AddManager<T>() where T : WLogicManager, new() {
        System.Type type = typeof(T);
        // A second registration of the same type only logs an error and keeps the first instance.
        if (!_type2LogicManagerDict.ContainsKey(type)) {
            _type2LogicManagerDict.Add(type, new T());
            _typesList.Add(type);
        } else {
            Debug.LogError("重复添加" + type + "!");
        }
    }

    //获取一个管理器
    public T GetManager<T>() where T : WLogicManager, new() {
        System.Type type = typeof(T);
        for (int i = 0, size = _typesList.Count; i < size; i++) {
            // Matches the exact type or any subclass, and the first registered match wins; for
            // example, a registered subclass of WUIManager is returned by
            // GetManager<WUIManager>(). Returns null when nothing matches.
            if (type == _typesList[i] || _typesList[i].IsSubclassOf(type)) {
                return _type2LogicManagerDict[_typesList[i]] as T;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取一个逻辑对象
    /// </summary>
    public T GetLogic<T>() where T : WLogic, new() {
        T result = null;
        for (int i = 0, size = _typesList.Count; i < size; i++) {
            // Each manager is asked in registration order, and the first non-null logic is
            // returned; null means no manager had it.
            result = _type2LogicManagerDict[_typesList[i]].GetLogic<T>();
            if (result != null) {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// 获取一个逻辑对象
    /// </summary>
    /// <param name="t"></param>
    public WLogic GetLogic(System.Type t) {
        WLogic result = null;
        for (int i = 0, size = _typesList.Count; i < size; i++) {
            result = _type2LogicManagerDict[_typesList[i]].GetLogic(t);
            if (result != null) {
                return result;
            }
        }
        return result;
    }
}
