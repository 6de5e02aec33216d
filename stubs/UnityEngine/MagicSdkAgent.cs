// A plain stand-in of the ad and analytics SDKs the game reaches through the Android bridge
// (com.magic.lib.SDKAgent, Umeng, Adjust): no ad service, every call is printed as "SDK: method(args)",
// and the SDK's answers come from the settings SDK_HAS_VIDEO, SDK_CHECK_CTRL and SDK_ONLINE_PARAMS.
using System;

namespace UnityEngine {
    public static class MagicSdkAgent {
        /// <summary>Stand-in only: when set, these win over SDK_HAS_VIDEO, SDK_CHECK_CTRL and SDK_ONLINE_PARAMS ("k=v;k2=v2").</summary>
        public static bool? HasVideo, CheckCtrl;
        public static string OnlineParams;

        /// <summary>UnityPlayer.currentActivity.</summary>
        static readonly AndroidJavaObject activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");

        internal static object GetStatic(string className, string field) {
            return className == "com.unity3d.player.UnityPlayer" && field == "currentActivity" ? activity : null;
        }

        internal static object Call(AndroidJavaObject obj, string method, object[] args) {
            args = args ?? new object[0];
            if (obj == activity && method == "runOnUiThread") {
                ((AndroidJavaRunnable)args[0])();
                return null;
            }
            Console.WriteLine("SDK: " + method + "(" + Join(args) + ")");
            if (obj.className != "com.magic.lib.SDKAgent") return null;
            switch (method) {
                case "hasVideo": return HasVideo ?? Flag("SDK_HAS_VIDEO");
                case "getCheckCtrl": return CheckCtrl ?? Flag("SDK_CHECK_CTRL");
                case "getOnlineParam": return Param((string)args[0]);
                default: return null;
            }
        }

        static bool Flag(string name) {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) || !(v == "0" || v.Equals("false", StringComparison.OrdinalIgnoreCase));
        }

        static string Param(string key) {
            foreach (string pair in (OnlineParams ?? Environment.GetEnvironmentVariable("SDK_ONLINE_PARAMS") ?? "").Split(';')) {
                int eq = pair.IndexOf('=');
                if (eq > 0 && pair.Substring(0, eq).Trim() == key) return pair.Substring(eq + 1);
            }
            return "";
        }

        internal static string Join(object[] args) {
            return string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a is bool b ? (b ? "true" : "false") : a.ToString()));
        }
    }
}
