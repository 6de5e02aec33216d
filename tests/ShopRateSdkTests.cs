/*
 * Drives a booted game through its menu clicks and frame steps to check the ball shop, the rate
 * panel and the SDK rules that read online parameters. Console output is captured for the whole
 * test, and Printed drains it, so each check sees only the SDK calls and OpenURL lines printed
 * after the previous drain. The constructor swaps Console.Out for the capture writer, and Dispose
 * restores it, clears the static MagicSdkAgent overrides and UNITY_PLATFORM, then disposes the
 * game. Panel, Node and Text find panel nodes by name through WEntry.instance, and Click asserts
 * that the click reached its target before stepping a frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop, the rate panel and the SDK rules, through the host's boot and input calls.
public class ShopRateSdkTests : IDisposable {

    /// <summary>
    /// xUnit builds a new class instance per test, so each test gets its own TestGame; field
    /// initializers run before the constructor body, so the game's setup happens before the console
    /// is redirected.
    /// </summary>
    readonly TestGame game = new TestGame();
    /// <summary>
    /// Kept so Dispose can hand the real console back for the tests that follow.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    public ShopRateSdkTests() {
        Console.SetOut(output);
    }

    public void Dispose() {
        Console.SetOut(console);
        // These statics outlive the test, so they are reset; the chained assignment nulls both
        // flags at once.
        MagicSdkAgent.HasVideo = MagicSdkAgent.CheckCtrl = null;
        MagicSdkAgent.OnlineParams = null;
        // Only the platform theory sets this, but clearing it here keeps its value from reaching
        // later tests.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        game.Dispose();
    }

    // What was printed since the last call (SDK calls, OpenURL).
    string Printed() {
        string s = output.ToString();
        // Emptying the builder makes the next call return only newer text; tests call Printed()
        // and discard the result to drop boot output before an action.
        output.GetStringBuilder().Clear();
        return s;
    }

    static PlayerInfoData Info { get { return NormalSingleton<PlayerInfoData>.Instance; } }

    static T Panel<T>() where T : WPanel, new() { return WEntry.instance.GetLogic<T>(); }

    static GameObject Node<T>(string name) where T : WPanel, new() {
        // Searches by name under the panel's root transform, so the node may be inactive or
        // nested.
        return WPanel.FindNode(Panel<T>().gameobject.transform, name).gameObject;
    }

    static string Text<T>(string name) where T : WPanel, new() { return Node<T>(name).GetComponent<Text>().text; }

    static void Click(GameObject go) {
        // A false result fails the test with the object's name as its message; the following Step
        // lets the click's handlers take effect.
        Assert.True(Player.Click(go), go.name);
        Player.Step();
    }

    // The shop's items under Content, in sheet order (10001, 10002).
    static Transform Item(int i) { return Items()[i]; }

    /// <summary>
    /// Direct children of Content in hierarchy order, so index 0 is the first sheet row.
    /// </summary>
    static Transform[] Items() { return Node<ShopPanel>("Content").transform.Cast<Transform>().ToArray(); }

    /// <summary>
    /// activeSelf is the node's own flag, whatever its parents' state.
    /// </summary>
    static bool On(Transform item, string node) { return WPanel.FindNode(item, node).gameObject.activeSelf; }

    void OpenShop() {
        game.Boot();
        TestGame.Click("Button_Balls");
        // One second lets the menu-to-shop transition finish.
        Player.Run(1);
    }

    [Fact]
    public void TheShopOpensFromTheMenuWithAnItemPerBallRowInTheSavedState() {
        // Saved before Boot so the game loads this state at start.
        PlayerPrefs.SetInt("PlayerGold", 7);
        PlayerPrefs.SetInt("ShopItem10002", 1);
        PlayerPrefs.SetInt("CurSelectSkin", 10002);
        OpenShop();
        Assert.True(Panel<MainPanel>().isClosed && Panel<ShopPanel>().isOpened);
        Assert.Equal(new[] { "ball_01", "ball_02" }, Items().Select(i => WPanel.FindNode(i, "BallIcon").GetComponent<Image>().sprite.name));
        Assert.Equal("100", WPanel.FindNode(Item(1), "Text_Gold").GetComponent<Text>().text);
        // 10001 is owned though never bought; 10002 owned from the saved state and highlighted
        Assert.True(On(Item(0), "UnLockButton") && !On(Item(0), "LockButton") && !On(Item(0), "SelectImg"));
        Assert.True(On(Item(1), "UnLockButton") && !On(Item(1), "LockButton") && On(Item(1), "SelectImg"));
        Assert.Equal("7", Text<ShopPanel>("money_count"));
        Assert.Equal("BALLS", Text<ShopPanel>("Text_Title"));
    }

    [Theory]
    [InlineData(150, true)]
    [InlineData(99, false)]
    public void BuyingTakesThePriceAndSelectsTheSkinOnlyWithEnoughGold(int gold, bool bought) {
        PlayerPrefs.SetInt("PlayerGold", gold);
        OpenShop();
        GameObject lockButton = WPanel.FindNode(Item(1), "LockButton").gameObject;
        Assert.True(lockButton.activeSelf && !On(Item(1), "UnLockButton"));
        // Drops the boot output so only the purchase's SDK event is looked for.
        Printed();
        Click(lockButton);
        Assert.Equal(bought ? "50" : "99", Text<ShopPanel>("money_count"));
        Assert.Equal(bought ? 1 : 0, Info.GetShopItemState(10002));
        Assert.Equal(bought, On(Item(1), "UnLockButton") && !lockButton.activeSelf);
        Assert.Equal(bought, On(Item(1), "SelectImg") && !On(Item(0), "SelectImg"));
        // With no purchase the selection stays on the always-owned 10001.
        Assert.Equal(bought ? 10002 : 10001, Info.CurSelectSkin);
        Assert.Equal(bought, Printed().Contains("SDK: onEvent(com.unity3d.player.UnityPlayerActivity, Skin_unlock, 10002)"));
    }

    [Fact]
    public void ASelectedSkinIsSavedAndWornByTheNextBalls() {
        PlayerPrefs.SetInt("ShopItem10002", 1);
        OpenShop();
        // On an owned item the UnLockButton selects the skin rather than buying it.
        Click(WPanel.FindNode(Item(1), "UnLockButton").gameObject);
        Assert.True(On(Item(1), "SelectImg") && !On(Item(0), "SelectImg"));
        Assert.Equal(10002, Info.CurSelectSkin);
        TestGame.Click("Button_Back");
        Player.Run(1);
        TestGame.Click("Button_Play");
        Player.Run(1);
        // The first spawned ball wears the chosen skin's sprite.
        Assert.Equal("ball_02", GameObject.Find("ball0").GetComponentInChildren<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void AVideoGivesAHundredGoldTwoSecondsLaterAndSpendsOneOfTodaysPlays() {
        OpenShop();
        GameObject ads = Node<ShopPanel>("Button_watchads");
        Printed();
        Click(ads);
        Assert.Contains("SDK: showVideo()", Printed());
        // At 1.9 s no gold has arrived; the extra 0.1 s reaches 2 s and gold goes from 0 to 100.
        Player.Run(1.9f);
        Assert.Equal(0, Info.PlayerGold);
        Player.Run(0.1f);
        Assert.Equal(100, Info.PlayerGold);
        Assert.Equal("100", Text<ShopPanel>("money_count"));
        // The play count drops from 10 to 9, and the button stays usable while plays remain.
        Assert.Equal(9, Info.TodayLeftBuyCount);
        Assert.True(ads.GetComponent<Button>().interactable);
        TestGame.Click("Button_Back");
        Player.Run(1);
        Assert.True(Panel<ShopPanel>().isClosed && Panel<MainPanel>().isOpened);
        // The main menu's counter also shows the new gold after returning.
        Assert.Equal("100", TestGame.Text("money_count").text);
    }

    [Theory]
    [InlineData(0, true, 10, true)]   // the refresh day is reached: today's plays refill
    [InlineData(1, true, 0, false)]   // none left today
    [InlineData(0, false, 10, false)] // no video
    public void TheAdButtonIsOnOnlyWithAVideoAndPlaysLeftToday(int refreshIn, bool video, int left, bool on) {
        MagicSdkAgent.HasVideo = video;
        PlayerPrefs.SetInt("TodayLeftBuyCount", 0);
        // The refresh day is today's day of year plus refreshIn: with 0 the day is reached and the
        // saved 0 becomes 10 plays; with 1 it is tomorrow and the saved 0 stays.
        PlayerPrefs.SetInt("NextRefreshShopAdDay", DateTime.Now.DayOfYear + refreshIn);
        OpenShop();
        Assert.Equal(on, Node<ShopPanel>("Button_watchads").GetComponent<Button>().interactable);
        Assert.Equal(left, Info.TodayLeftBuyCount);
    }

    /// <summary>
    /// The exact line expected whenever the game opens its store page.
    /// </summary>
    const string Store = "OpenURL: https://play.google.com/store/apps/details?id=color.ballz.shooting.games.ballz.color.bounce";

    void OpenRate() {
        game.Boot();
        TestGame.Click("Button_Rate");
        Player.Run(1);
        Assert.True(Panel<RatePanel>().isOpened);
        // Drains the boot and open output so tests see only what their own clicks print.
        Printed();
    }

    static bool[] Stars() {
        // One lit flag per star, STAR0 to STAR4.
        return Enumerable.Range(0, 5).Select(i => Node<RatePanel>("STAR" + i + "_CONTENT").activeSelf).ToArray();
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void TappingAStarLightsTheStarsUpToItRatesAndClosesHalfASecondLater(int star) {
        OpenRate();
        // Tapping STARn_BG lights stars 0..n, so star 2 lights three stars and opens the store
        // while star 1 lights two and does not; the rated flag is set either way.
        Click(Node<RatePanel>("STAR" + star + "_BG"));
        Assert.Equal(Enumerable.Range(0, 5).Select(i => i <= star), Stars());
        Assert.Equal(star >= 2, Printed().Contains(Store));
        Assert.True(Info.HasRated);
        // Still open at 0.45 s, closing by 0.55 s, closed 1.5 s later with every star unlit again.
        Player.Run(0.45f);
        Assert.True(Panel<RatePanel>().isOpened);
        Player.Run(0.1f);
        Assert.True(Panel<RatePanel>().isClosing);
        Player.Run(1.5f);
        Assert.True(Panel<RatePanel>().isClosed);
        Assert.All(Stars(), Assert.False);
    }

    [Fact]
    public void TheRateFeedbackAndThanksButtons() {
        OpenRate();
        Click(Node<RatePanel>("Button_rate"));
        Assert.Contains(Store, Printed());
        Assert.True(Info.HasRated);
        Click(Node<RatePanel>("Button_idea"));
        // Captures the subject between "?subject=" and "&body="; Uri.UnescapeDataString then
        // decodes its percent escapes.
        string subject = Regex.Match(Printed(), "OpenURL: mailto:[^?]+\\?subject=([^&+]*)&body=").Groups[1].Value;
        Assert.Equal("Color Bounce (" + Application.version + " ," + SystemInfo.deviceModel + " ," + SystemInfo.operatingSystem + ")", Uri.UnescapeDataString(subject));
        Assert.True(Panel<RatePanel>().isOpened); // rating and feedback leave it open
        // The thanks button does close the panel, within 1.5 s.
        Click(Node<RatePanel>("Button_thanks"));
        Player.Run(1.5f);
        Assert.True(Panel<RatePanel>().isClosed);
    }

    [Theory]
    [InlineData(false, "{rate_pop=1}{rate_pop_type=1}", true)]
    [InlineData(true, "{rate_pop=1}{rate_pop_type=1}", false)]
    [InlineData(false, "{rate_pop=1}", false)]
    public void AfterGameOverTheRatePanelShowsTheLayoutCheckCtrlAndRatePopTypeSay(bool check, string opts, bool rate1) {
        MagicSdkAgent.CheckCtrl = check;
        MagicSdkAgent.HasVideo = false;
        MagicSdkAgent.OnlineParams = "in_app_opts=" + opts;
        game.Boot();
        TestGame.Click("Button_Play");
        Player.Run(1);
        WEntry.instance.GetManager<FenvaNix.SceneManager>().GetLogic<StandardGameScene>().OnDead(); // as the last ball's death does
        // Time for the game over and rate panels to open.
        Player.Run(1.5f);
        Assert.True(Panel<GameOverPanel>().isOpened && Panel<RatePanel>().isOpened);
        Assert.Equal(rate1, Node<RatePanel>("rate_1").activeSelf);
        Assert.Equal(!rate1, Node<RatePanel>("rate_2").activeSelf);
        Click(Node<RatePanel>("STAR4_BG"));
        Player.Run(2);
        Assert.True(Panel<RatePanel>().isClosed);
        Assert.All(Stars(), Assert.False);
    }

    // What reached the SDK from one rule call with the online parameter key=opts, the play count and the rated flag.
    string Sdk(string key, string opts, int plays, bool rated, Action call) {
        MagicSdkAgent.OnlineParams = key + "=" + opts;
        Info.PlayTimeTrack = plays;
        Info.HasRated = rated;
        Printed();
        call();
        return Printed();
    }

    bool Interstitial(string start, string ad, int plays, bool rated, int count) {
        string opts = "{interstitial_start=" + start + "}{ad_interstitial=" + ad + "}";
        // True when the call printed the main interstitial request.
        return Sdk("in_app_ad_opts", opts, plays, rated, () => MagicSDKUtil.ShowInterstitial(count)).Contains("SDK: showInterstitial(main)");
    }

    [Fact]
    public void TheInterstitialFollowsInterstitialStartAndAdInterstitial() {
        game.Boot();
        Assert.False(Interstitial("0", "1", 9, false, 1)); // 0: only once rated
        Assert.True(Interstitial("0", "1", 0, true, 1));
        Assert.False(Interstitial("3", "1", 2, true, 1)); // N: from play N on
        Assert.True(Interstitial("3", "1", 3, false, 1));
        // An empty interstitial_start never shows, even for a rated player past play 3.
        Assert.False(Interstitial("", "1", 3, true, 1));
        // ad_interstitial 0 shows nothing; with 2 the count 4 shows and 5 does not.
        Assert.False(Interstitial("1", "0", 3, true, 2));
        Assert.True(Interstitial("1", "2", 3, true, 4));
        Assert.False(Interstitial("1", "2", 3, true, 5));
        // With ad_interstitial 3 and count 5 the outcome varies per call, so 200 calls must show
        // between 130 and 170 times.
        Assert.InRange(Enumerable.Range(0, 200).Count(i => Interstitial("1", "3", 3, true, 5)), 130, 170);
    }

    [Fact]
    public void TheBannerTheRateBoardAndTheRateStateFollowTheOnlineParameters() {
        game.Boot();
        Func<string, int, string> banner = (opts, plays) => Sdk("in_app_ad_opts", opts, plays, false, MagicSDKUtil.ShowBanner);
        Assert.Contains("SDK: showBanner(", banner("{banner_start=2}{ad_banner=1}", 2));
        // Spaces and a newline around keys and values are accepted, and ad_banner 0 hides the
        // banner.
        Assert.Contains("SDK: hideBanner(", banner(" {banner_start = 2}\n{ad_banner=0}", 2));
        // Joining two outputs checks at once that a play count below banner_start and a missing
        // ad_banner each make no banner call.
        Assert.DoesNotContain("Banner(", banner("{banner_start=2}{ad_banner=1}", 1) + banner("{banner_start=2}", 2));
        Func<string, int, bool> board = (opts, plays) => {
            bool shown = false;
            Sdk("in_app_opts", opts, plays, false, () => shown = MagicSDKUtil.NeedToShowRateBoard());
            return shown;
        };
        // With rate_pop 3 the board shows at play 3 only, not at 2 or 4.
        Assert.Equal(new[] { false, true, false }, new[] { 2, 3, 4 }.Select(n => board("{rate_pop_type=1}{rate_pop=3}", n)));
        Assert.False(board("{rate_pop=0}", 0));
        // Only braced entries count, so the bare "k=y" is skipped and the braced value is trimmed
        // to "x".
        Assert.Equal("x", MagicSDKUtil.parseUMengOnlineConfig("k=y {a=1} {k\t= x }", "k"));
    }

    [Theory]
    [InlineData("Android", true)]
    [InlineData("WindowsPlayer", false)]
    public void TheSdkIsReachedThroughTheAndroidBridgeOnlyOnAndroid(string platform, bool android) {
        // Sets the platform the host reports; Dispose clears it.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);
        MagicSdkAgent.OnlineParams = "in_app_opts={rate_pop_type=1}";
        OpenShop();
        string printed = Printed();
        Assert.Equal(android, printed.Contains("SDK: onCreate(") && printed.Contains("SDK: onEvent(com.unity3d.player.UnityPlayerActivity, Shop_main)"));
        // Off Android not a single SDK line is printed.
        Assert.Equal(android, printed.Contains("SDK: ")); // nothing at all elsewhere
        Assert.Equal(android, Node<ShopPanel>("Button_watchads").GetComponent<Button>().interactable);
        // The rate state is 1 on Android and 2 elsewhere, while GetCheckCtrl is true on both.
        Assert.Equal(android ? 1 : 2, MagicSDKUtil.GetCurrentRateState());
        Assert.True(MagicSingleton<MagicSdk>.Instance.GetCheckCtrl());
    }
}
