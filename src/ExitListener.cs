using UnityEngine;

/// <summary>
/// SDK 退出弹窗的回调: confirming quits the game.
/// </summary>
public class ExitListener : AndroidJavaProxy {

    public ExitListener() : base("com.magic.lib.ExitListener") {
    }

    public void onExit() {
        Application.Quit();
    }
}
