/*
 * Bridges to the Android Java SDK, ad and analytics classes through Unity's JNI wrappers. Awake
 * looks up the current activity and the static classes on Android only; most public calls post a
 * private worker to the Java UI thread through runOnUiThread, and the worker invokes a static SDK
 * method. On other platforms the activity stays null, so those calls do nothing and queries return
 * fallbacks: no video, a check-control value of true and an empty parameter.
 */
using UnityEngine;

public class MagicSdk : MagicSingleton<MagicSdk> {
    /// <summary>
    /// These handles stay null unless Awake ran on Android.
    /// </summary>
    private AndroidJavaObject activity;
    private AndroidJavaClass sdkClass;

    private AndroidJavaClass umengClass;
    private AndroidJavaClass umengEventClass;

    private void Awake() {
        if (Application.platform == RuntimePlatform.Android) {
            AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            sdkClass = new AndroidJavaClass("com.magic.lib.SDKAgent");

            umengClass = new AndroidJavaClass("com.umeng.analytics.game.UMGameAgent");
            umengEventClass = new AndroidJavaClass("com.umeng.analytics.MobclickAgent");
        }
    }

    /// <summary>
    /// The platform check keeps the call away from sdkClass, which exists only on Android.
    /// </summary>
    private void SafeCall(string method, params object[] args) {
        if (Application.platform == RuntimePlatform.Android) {
            sdkClass.CallStatic(method, args);
        }
    }

    private T SafeCall<T>(string method, params object[] args) {
        if (Application.platform == RuntimePlatform.Android) {
            return sdkClass.CallStatic<T>(method, args);
        } else {
            // That is false for bool and null for string.
            return default(T);
        }
    }

    public void Init() {
        if (activity != null) {
            // The Java side runs the delegate later on the Android UI thread; nothing waits for
            // it.
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_Init));
        }
    }

    private void _Init() {
        // The SDK gets onCreate with the activity first, then debug mode is turned on.
        SafeCall("onCreate", activity);
        SafeCall("setDebug", true);
    }

    public void OnPause() {
        Debug.Log("XXX OnPause");
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_OnPause));
        }
    }

    private void _OnPause() {
        SafeCall("onPause", activity);
    }

    public void OnResume() {
        Debug.Log("XXX OnResume");
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_OnResume));
        }
    }

    private void _OnResume() {
        SafeCall("onResume", activity);
    }

    public void ShowExit() {
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowExit));
        }
    }

    private void _ShowExit() {
        // A new ExitListener object is handed to the SDK as the callback for the exit dialog.
        SafeCall("showExit", activity, new ExitListener());
    }

    public void ShowInterstitial() {
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowInterstitial));
        }
    }

    private void _ShowInterstitial() {
        // Uses the "main" placement and also sends the game_quit_AD analytics event.
        SafeCall("showInterstitial", "main");
        onEvent("game_quit_AD");
    }
    public void BeginShowInterstitial () {

        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_BeginShowInterstitial));
        }

    }

    private void _BeginShowInterstitial() {
        // Unlike ShowInterstitial, this passes the activity, the "home" placement, null and 0.
        SafeCall("showInterstitial", activity, "home", null, 0);
    }

    public void ShowBanner() {
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowBanner));
        }
    }

    private void _ShowBanner() {
        SafeCall("showBanner", activity);
    }

    public void HideBanner() {
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_HideBanner));
        }
    }

    private void _HideBanner() {
        SafeCall("hideBanner", activity);
    }

    public void ShowVideo() {
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowVideo));
        }
    }

    private void _ShowVideo() {
        SafeCall("showVideo");
    }

    public bool HasVideo() {

        bool hasVideo = false;

        if (activity != null) {
            // Queries run on the calling thread rather than the UI thread, so the result can be
            // returned directly.
            hasVideo = SafeCall<bool>("hasVideo");
        } else {
            hasVideo = false;
        }

        return hasVideo;
    }

    public bool GetCheckCtrl() {
        // Off Android this stays true.
        bool ctrl_state = true;

        if (activity != null) {
            ctrl_state = SafeCall<bool>("getCheckCtrl");
            Debug.LogError("AAAAAAAA dev+++++++++++++++getCheckCtrl 状态为  " + ctrl_state);
        } else {
            ctrl_state = true;
            Debug.LogError("BBBBBBBBBBBBB dev+++++++++++++++getCheckCtrl 状态为  " + ctrl_state);
        }


        Debug.LogError("CCCCCCCCCCCC dev+++++++++++++++getCheckCtrl 状态为  " + ctrl_state);
        return ctrl_state;
    }

    public string GetOnlineParam(string key) {
        if (activity != null) {
            return SafeCall<string>("getOnlineParam", key);
        }
        // An empty result makes MagicSDKUtil's parser find no value.
        return string.Empty;
    }

    public void Exit() {
        if (activity != null) {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_Exit));
        }
    }

    private void _Exit() {
        SafeCall("exit", activity);
    }

    public void AdjustEvent(string eventName) {
        if (Application.platform == RuntimePlatform.Android) {
            // Builds a new Java event object with the given name on each call and passes it to the
            // static trackEvent.
            AndroidJavaObject adjustEvent = new AndroidJavaObject("com.adjust.sdk.AdjustEvent", eventName);
            AndroidJavaClass adjust = new AndroidJavaClass("com.adjust.sdk.Adjust");
            adjust.CallStatic("trackEvent", adjustEvent);
        }
    }

    public bool IsDevAdOn() {
        return false;
    }

    public void DevAdClick() {

    }

    #region 友盟统计

    /// <summary>
    /// Calls go to the game agent class; UmengEventSafeCall uses the separate event class.
    /// </summary>
    private void UmengSafeCall(string method, params object[] args) {
        if (Application.platform == RuntimePlatform.Android) {
            umengClass.CallStatic(method, args);
        }
    }

    private T UmengSafeCall<T>(string method, params object[] args) {
        if (Application.platform == RuntimePlatform.Android) {
            return umengClass.CallStatic<T>(method, args);
        } else {
            return default(T);
        }
    }
    //在当前关卡开始时调用
    public void startLevel(string EventId) {
        Debug.Log("startLevel" + EventId);
        UmengSafeCall("startLevel", EventId);
    }

    //在当前关卡顺利完成时调用，
    public void finishLevel(string EventId) {
        Debug.Log("finishLevel" + EventId);
        UmengSafeCall("finishLevel", EventId);
    }

    //在当前关卡失败时调用
    public void failLevel(string EventId) {
        Debug.Log("failLevel" + EventId);
        UmengSafeCall("failLevel", EventId);
    }

    public void UmengEventSafeCall(string method, params object[] args) {
        if (Application.platform == RuntimePlatform.Android) {
            umengEventClass.CallStatic(method, args);
        }
    }

    public void onEvent(string eventId, string param) {

        Debug.Log("onEvent : " + eventId + "  |  " + param);
        if (umengEventClass != null && activity != null) {
            // Skipped unless both the event class and the activity exist, and then sent through
            // the game agent class along with the activity.
            UmengSafeCall("onEvent", activity, eventId, param);
        }
    }

    public void onEvent(string eventId) {
        Debug.Log("onEvent : " + eventId + "   umengEventClass    " + umengEventClass + "   activity   " + activity);
        if (umengEventClass != null && activity != null) {
            // Same as the overload above, without the extra parameter.
            UmengSafeCall("onEvent", activity, eventId);
        }
    }

    #endregion
}
