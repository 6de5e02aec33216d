/*
 * Overrides WEntry's hooks. AddAllManager registers the managers, CreateGameMachine queues three
 * states that the machine runs in the order added, and Initialize starts the SDK. Unity's focus
 * messages go to the current scene and its pause messages go to the SDK.
 */
using UnityEngine;
using WCL;

/// <summary>
/// 游戏入口: adds the game's managers, runs cache verification, launch loading and the game
/// scene, starts the SDK and forwards focus and pause.
/// </summary>
public class CBallEntry : WEntry {

    protected override void AddAllManager() {
        AddManager<FenvaNix.GamePoolManager>();
        AddManager<FenvaNix.UIManager>();
        AddManager<FenvaNix.SceneLoaderManager>();
        AddManager<FenvaNix.SceneManager>();
        AddManager<MMyAudioManager>();
    }

    protected override WGameMachine CreateGameMachine() {
        // Order matters: verification, then launch loading, then the scene state, which stays
        // current once entered.
        WGameMachine machine = new WGameMachine();
        machine.AddState(new WVerifyCacheState(machine));
        machine.AddState(new CBallLaunchState(machine));
        machine.AddState(new CBallSceneState(machine));
        return machine;
    }

    protected override void Initialize() {
        MagicSingleton<MagicSdk>.Instance.Init();
    }

    void OnApplicationFocus(bool focus) {
        //场景进入之后才转发
        FenvaNix.SceneManager sceneManager = GetManager<FenvaNix.SceneManager>();
        // Before any scene is entered, or when the current scene is not a StandardGameScene, the
        // focus change is dropped.
        StandardGameScene scene = sceneManager != null ? sceneManager.currentScene as StandardGameScene : null;
        if (scene != null) {
            scene.OnApplicationFocus(focus);
        }
    }

    void OnApplicationPause(bool pause) {
        // Unlike focus, pause reaches the SDK at any time, even before a scene exists.
        if (pause) {
            MagicSingleton<MagicSdk>.Instance.OnPause();
        } else {
            MagicSingleton<MagicSdk>.Instance.OnResume();
        }
    }
}
