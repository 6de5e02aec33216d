/*
 * Decides from remote parameter strings whether to show interstitials, the banner and the rating
 * prompt. Each public method fetches a parameter blob from MagicSdk, pulls single values out of it
 * with parseUMengOnlineConfig and gates the result on the player's rated flag or play count. An
 * empty or unknown value mostly falls back to doing nothing, except that GetCurrentRateState
 * returns 2.
 */
using UnityEngine;


public static class MagicSDKUtil {
    /// <summary>
    /// "0" allows ads only after the player has rated; a number allows them once the play count
    /// reaches it; anything else, including a missing key, gives false.
    /// </summary>
    static bool EnableShowInterstitial(string onlineParams) {
        string interstitialStart = parseUMengOnlineConfig(onlineParams, "interstitial_start");
        switch (interstitialStart) {
            case "0":
                return NormalSingleton<PlayerInfoData>.Instance.HasRated;
            default:
                int minPlayCount = 1;
                if (int.TryParse(interstitialStart, out minPlayCount)) {
                    return NormalSingleton<PlayerInfoData>.Instance.PlayTimeTrack >= minPlayCount;
                } else {
                    Debug.LogError("未找到参数interstitial_start_num" + interstitialStart);
                    return false;
                }
        }
    }

    public static void ShowInterstitial(int curCount) {

        // The gate and the frequency are both read from the same "in_app_ad_opts" blob.
        string onlineParams = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_ad_opts");

        if (!EnableShowInterstitial(onlineParams)) {
            return;
        }

        string numStr = parseUMengOnlineConfig(onlineParams, "ad_interstitial");
        Debug.LogError("dev++++++++++++online params is   " + onlineParams);
        // Divisor for curCount; unknown values keep the default of 2.
        int num = 2;
        switch (numStr) {
            case "0":
                return;
            case "1":
                num = 1;
                break;
            case "2":
                num = 2;
                break;
            case "3":
                // Mode "3" shows on every count with a 75% chance and otherwise skips.
                if (Random.Range(0f, 1f) <= 0.75f) {
                    num = 1;
                } else {
                    return;
                }
                break;
            default:
                break;
        }
        Debug.LogError("dev++++++++++ numStr is " + numStr + "cur num " + num);
        // Example with num 2: counts 2, 4 and 6 show an ad, while 1, 3 and 5 do not.
        if (curCount % num == 0) {
            MagicSingleton<MagicSdk>.Instance.ShowInterstitial();
        }
    }

    static bool EnableShowBanner(string onlineParams) {
        // Same gate as interstitials, read from the banner_start key.
        string bannerStart = parseUMengOnlineConfig(onlineParams, "banner_start");
        switch (bannerStart) {
            case "0":
            return NormalSingleton<PlayerInfoData>.Instance.HasRated;
        default:
            int minPlayCount = 1;
            if (int.TryParse(bannerStart, out minPlayCount)) {
                return NormalSingleton<PlayerInfoData>.Instance.PlayTimeTrack >= minPlayCount;
            } else {
                Debug.LogError("未找到参数banner_start_num" + bannerStart);
                return false;
            }
    }
    }

    public static void ShowBanner() {

        string onlineParams = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_ad_opts");

        if (!EnableShowBanner(onlineParams)) {
            return;
        }
        string show = parseUMengOnlineConfig(onlineParams, "ad_banner");
        if (show == string.Empty) {
            return;
        }
        // Convert.ToInt32 throws on non-numeric text; only 0 hides and 1 shows, and other values
        // leave the banner as it is.
        int showInt = System.Convert.ToInt32(show);
        switch (showInt) {
            case 0:
                MagicSingleton<MagicSdk>.Instance.HideBanner();
                break;
            case 1:
                MagicSingleton<MagicSdk>.Instance.ShowBanner();
                break;
            default:
                break;
        }
    }

    public static bool NeedToShowRateBoard() {
        string onlineParams = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_opts");
        string show = parseUMengOnlineConfig(onlineParams, "rate_pop");
        if (show == string.Empty) {
            return false;
        }
        int showInt = System.Convert.ToInt32(show);
        // The prompt shows only when the play count equals the value exactly, so it fires on that
        // one count; 0 turns it off.
        if (showInt != 0 && NormalSingleton<PlayerInfoData>.Instance.PlayTimeTrack == showInt) {
            return true;
        }
        return false;
    }

    public static int GetCurrentRateState() {
        string onlineParams = MagicSingleton<MagicSdk>.Instance.GetOnlineParam("in_app_opts");
        string show = parseUMengOnlineConfig(onlineParams, "rate_pop_type");
        if (show == string.Empty) {
            // A missing key falls back to state 2.
            return 2;
        }
        return System.Convert.ToInt32(show);
    }

    public static void RateUs() {
        // Opens the store page only on Android and iPhone; on other platforms it does nothing.
        if (Application.platform == RuntimePlatform.Android) {
            Application.OpenURL("https://play.google.com/store/apps/details?id=color.ballz.shooting.games.ballz.color.bounce");
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL("https://play.google.com/store/apps/details?id=color.ballz.shooting.games.ballz.color.bounce");
        }
    }

    /// <summary>
    /// Reads "{key=value}" blocks: spaces, tabs and newlines are dropped, characters inside braces
    /// before '=' build the key and those after it the value, and on '}' an exact key match returns
    /// the value or both are reset. Example: "{a=1}{b = 2}" with key "b" gives "2". Text outside
    /// braces is ignored, and an empty input or no match returns an empty string.
    /// </summary>
    public static string parseUMengOnlineConfig(string str, string keyStr) {
        if (str != string.Empty && keyStr != string.Empty) {

            int len = str.Length;
            string headStr = string.Empty;
            string bodyStr = string.Empty;
            bool inBody = false;
            bool inBraces = false;

            for (int i = 0; i < len; i++) {
                bool insert = str[i] != ' ' && str[i] != '\n' && str[i] != '\t';
                if (str[i] == '{') {
                    inBraces = true;
                } else if (str[i] == '}') {
                    inBraces = false;
                    inBody = false;
                    if (string.Compare(keyStr, headStr) == 0) {
                        return bodyStr;
                    } else {
                        headStr = string.Empty;
                        bodyStr = string.Empty;
                    }
                } else if (str[i] == '=' && inBraces) {
                    inBody = true;
                } else if (insert && (!inBody) && inBraces) {
                    headStr += str[i];
                } else if (inBody && insert) {
                    bodyStr += str[i];
                }
            }
        }
        Debug.Log("Maybe UMengOnlineConfigSTR is unable !");
        return string.Empty;
    }

}
