/*
 * Holds client settings as static properties that keep their initial values until Init parses a
 * config text. Init first collects the recognised keys into a dictionary, where a later line for
 * the same key overwrites an earlier one, and then converts each value with its own fallback. The
 * LANGUAGE setter raises onLanguageChange only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 客户端配置: read from `KEY=value` lines keyed by ConfigKey names; `#` starts a comment line.
/// Missing keys and bad values keep their defaults.
/// </summary>
public static class ClientConfig {

    //主配置文件
    public static string CONFIG_FILE_PATH { get { return Application.streamingAssetsPath + "/client_config.txt"; } }

    //安装包内的资源根目录
    public static string PACK_ASSET_ROOT_PATH { get { return Application.streamingAssetsPath + "/"; } }

    //资源服务器根目录, 没有配置CDN时为空
    public static string REMOTE_ASSET_ROOT_PATH { get; private set; } = string.Empty;

    public static EAssetsUpdateMode UPDATE_MODE { get; private set; } = EAssetsUpdateMode.Off;

    public static int WWW_SYNC_NUM { get; private set; } = 4;

    public static bool SHOW_GUI { get; private set; }

    public static bool SHOW_LOG { get; private set; } = true;

    public static event Action<SystemLanguage> onLanguageChange;

    /// <summary>
    /// Starts as the system language, so Init raises onLanguageChange only when FORCE_LANGUAGE
    /// names a different language.
    /// </summary>
    private static SystemLanguage _language = Application.systemLanguage;
    public static SystemLanguage LANGUAGE {
        get { return _language; }
        set {
            if (_language != value) {
                _language = value;
                if (onLanguageChange != null) {
                    onLanguageChange(value);
                }
            }
        }
    }

    public static void Init(string text) {
        Dictionary<ConfigKey, string> values = new Dictionary<ConfigKey, string>();
        foreach (string line in text.Split('\n')) {
            string s = line.Trim();
            int index = s.IndexOf('=');
            ConfigKey key;
            // A line counts when it does not start with '#', has text before its first '=', and
            // that text is a ConfigKey name (case-sensitive). For example, " SHOW_LOG = 0 " gives
            // key SHOW_LOG and value "0"; Trim also removes a trailing '\r'.
            if (!s.StartsWith("#") && index > 0 && Enum.TryParse(s.Substring(0, index).Trim(), out key)) {
                values[key] = s.Substring(index + 1).Trim();
            }
        }

        string cdn = Get(values, ConfigKey.CDN);
        // Ensures a trailing slash: "cdn/a" becomes "cdn/a/", "cdn/a/" is kept, and an empty or
        // missing CDN stays empty.
        REMOTE_ASSET_ROOT_PATH = cdn == string.Empty || cdn.EndsWith("/") ? cdn : cdn + "/";
        EAssetsUpdateMode mode;
        // The mode name is matched ignoring case; a missing or unknown name gives Off.
        UPDATE_MODE = Enum.TryParse(Get(values, ConfigKey.UPDATE_MODE), true, out mode) ? mode : EAssetsUpdateMode.Off;
        int num;
        // Zero, negative or non-numeric values fall back to 4; for example, WWW_SYNC_NUM=0 gives
        // 4.
        WWW_SYNC_NUM = int.TryParse(Get(values, ConfigKey.WWW_SYNC_NUM), out num) && num > 0 ? num : 4;
        SHOW_GUI = GetBool(values, ConfigKey.SHOW_GUI, false);
        SHOW_LOG = GetBool(values, ConfigKey.SHOW_LOG, true);
        float timeScale;
        // Parsed with the invariant culture, so "0.5" reads the same in every locale; a missing or
        // bad value leaves Time.timeScale as it was.
        if (float.TryParse(Get(values, ConfigKey.TIME_SCALE), NumberStyles.Float, CultureInfo.InvariantCulture, out timeScale)) {
            Time.timeScale = timeScale;
        }
        if (GetBool(values, ConfigKey.CLEAN_CACHE, false)) {
            Caching.ClearCache();
        }
        SystemLanguage language;
        // Without a valid FORCE_LANGUAGE the language goes back to the system language, so a later
        // Init without the key undoes an earlier forced language.
        LANGUAGE = Enum.TryParse(Get(values, ConfigKey.FORCE_LANGUAGE), true, out language) ? language : Application.systemLanguage;
    }

    static string Get(Dictionary<ConfigKey, string> values, ConfigKey key) {
        string value;
        return values.TryGetValue(key, out value) ? value : string.Empty;
    }

    static bool GetBool(Dictionary<ConfigKey, string> values, ConfigKey key, bool defaultValue) {
        string value = Get(values, key).ToLower();
        // Case-insensitive: "TRUE" or "1" is true, any other non-empty value such as "yes" is
        // false, and an absent key gives the default.
        return value == string.Empty ? defaultValue : value == "true" || value == "1";
    }
}
