/*
 * Checks resource updates from a CDN, text language choice and audio volumes, each in its own
 * TestGame whose copied pack is changed before boot. Configure rewrites KEY=value lines in the
 * pack's client_config.txt, and Edit changes text inside a bundle and swaps that bundle's MD5 in
 * the manifest so the changed file matches its listed hash. MakeCdn copies the pack a second time
 * into the data folder, changes the play button text there, and points CDN at that copy; tests
 * then boot and read saved PlayerPrefs through Pref and count cached __data files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpdateLanguageAudioTests {

    /// <summary>
    /// Both paths are relative to a pack root, so they work for the pack copy and the CDN copy
    /// alike.
    /// </summary>
    const string TextSheet = "bundle_resources/assets/wxlsxassets/textsheetdata.asset.bundle";
    const string AudioSheet = "bundle_resources/assets/wxlsxassets/audiosheetdata.asset.bundle";

    // Sets KEY=value lines in the copied pack's config.
    static void Configure(TestGame game, params string[] lines) {
        string path = Path.Combine(game.Pack, "client_config.txt");
        // Drops each existing line whose key, the text before the first '=', matches a given line,
        // then appends the given lines, so a key is replaced rather than duplicated.
        var config = File.ReadAllLines(path).Where(l => !lines.Any(n => l.StartsWith(n.Split('=')[0] + "="))).Concat(lines);
        File.WriteAllLines(path, config);
    }

    // Replaces text in a bundle under root and gives it its new hash in root's manifest.
    static void Edit(string root, string bundle, string from, string to) {
        // The manifest is the file bundle_resources/bundle_resources under root.
        string path = Path.Combine(root, bundle), manifest = Path.Combine(root, "bundle_resources", "bundle_resources");
        string old = File.ReadAllText(path);
        // Makes an edit that finds nothing fail at once instead of leaving the bundle unchanged.
        Assert.Contains(from, old);
        File.WriteAllText(path, old.Replace(from, to));
        // The manifest is edited as text, swapping the old lowercase MD5 hex for the new one.
        File.WriteAllText(manifest, File.ReadAllText(manifest).Replace(Md5(old), Md5(File.ReadAllText(path))));
    }

    /// <summary>
    /// ToHexString gives uppercase, so the result is lowered to match the manifest's hashes.
    /// </summary>
    static string Md5(string text) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLower(); }

    // The CDN: a copy of the pack where "PLAY" reads "GO", set in the config with these lines.
    static string MakeCdn(TestGame game, params string[] config) {
        // Gives the game a writable pack first, so the config edits below do not touch the shared
        // pack.
        game.CopyPack();
        string cdn = Path.Combine(game.Data, "cdn");
        TestGame.CopyFolder(game.Pack, cdn);
        Edit(cdn, TextSheet, "\"PLAY\"", "\"GO\"");
        // CDN points at the local folder copy, appended after the caller's lines.
        Configure(game, config.Append("CDN=" + cdn).ToArray());
        return cdn;
    }

    /// <summary>
    /// -1 means the key was never saved.
    /// </summary>
    static int Pref(WPlayerPrefsKey key) { return PlayerPrefs.GetInt(key.ToString(), -1); }

    /// <summary>
    /// Each cached file is stored as a file named __data somewhere under the data folder.
    /// </summary>
    static string[] Cached(TestGame game) { return Directory.GetFiles(game.Data, "__data", SearchOption.AllDirectories); }

    [Fact]
    public void AnAutoUpdateCachesTheCdnAtMostSyncNumAFrameAndTheGameShowsIt() {
        using (TestGame game = new TestGame()) {
            string cdn = MakeCdn(game, "UPDATE_MODE=Auto", "WWW_SYNC_NUM=2");
            // Booted directly rather than through game.Boot, so frames can be watched while
            // caching runs.
            GameHost.Boot();
            int most = 0, count = 0;
            bool shown = false, partly = false;
            // Each check records the biggest rise in cached files since the previous check,
            // whether the caching status text and a part-filled progress bar were seen, and stops
            // once the state machine has left WVerifyCacheState.
            Assert.True(GameHost.RunUntil(() => {
                int now = Cached(game).Length;
                most = Math.Max(most, now - count);
                count = now;
                GameObject status = GameObject.Find("Text_status"), fill = GameObject.Find("Image_progress");
                shown |= status != null && status.GetComponent<Text>().text == "正在缓存服务器资源……";
                partly |= fill != null && fill.GetComponent<Image>().fillAmount is > 0 and < 1;
                return WEntry.instance.gameMachine != null && !(WEntry.instance.gameMachine.currentState is WVerifyCacheState);
            }, 30));
            Assert.True(shown && partly);
            // No check saw more than WWW_SYNC_NUM new files.
            Assert.Equal(2, most);
            // every pack bundle, the pack's manifest (version 1), the CDN's manifest (version 2) and the changed sheet
            string manifest = File.ReadAllText(Path.Combine(cdn, "bundle_resources", "bundle_resources"));
            // Splitting on the quoted hash key gives one more part than there are hashes, so 10
            // listed bundles mean 11 parts and 10 + 3 = 13 expected files.
            Assert.Equal(manifest.Split("\"hash\"").Length - 1 + 3, Cached(game).Length);
            // The CDN manifest is cached under a 32-character folder name, zeros followed by its
            // version 2.
            Assert.Equal(manifest, File.ReadAllText(Path.Combine(game.Data, "UnityCache", "bundle_resources", new string('0', 31) + "2", "__data")));
            Assert.Equal(2, Pref(WPlayerPrefsKey.Valid_full_manifest_version_code));
            Assert.True(GameHost.RunUntil(GameHost.MainMenuShown, 30));
            Assert.Equal("GO", TestGame.Text("Text_Play").text);

            // the next start finds the changed sheet cached by its hash and does not fetch it again
            File.Delete(Path.Combine(cdn, TextSheet));
            // The sheet is gone from the CDN, so the GO text can only come from the cache.
            game.Boot();
            Assert.Equal(4, Pref(WPlayerPrefsKey.Valid_full_manifest_version_code));
            Assert.Equal("GO", TestGame.Text("Text_Play").text);
        }
    }

    [Theory]
    [InlineData("1.0.1", false)]
    [InlineData("1.0", false)]
    [InlineData("0.1.0", true)] // the first part that differs decides
    public void ACdnIsUpdatedFromOnlyIfItSupportsThisVersion(string minVersion, bool updated) {
        using (TestGame game = new TestGame()) {
            string cdn = MakeCdn(game, "UPDATE_MODE=Auto");
            string version = Path.Combine(cdn, "bundle_resources/assets/version.asset.bundle");
            File.WriteAllText(version, File.ReadAllText(version).Replace("1.0.0", minVersion));
            game.Boot();
            Assert.Equal(updated ? 2 : 1, Pref(WPlayerPrefsKey.Pre_manifest_version_code));
            Assert.Equal(updated ? "GO" : "PLAY", TestGame.Text("Text_Play").text);
        }
    }

    // The CDN served over loopback HTTP: the mode and the network decide whether it is asked at all.
    [Theory]
    [InlineData("Off", "ReachableViaLocalAreaNetwork", false)]
    [InlineData("Auto", "NotReachable", false)]
    [InlineData("Wifi", "ReachableViaCarrierDataNetwork", false)]
    [InlineData("Wifi", "ReachableViaLocalAreaNetwork", true)]
    public void TheModeAndTheNetworkDecideWhetherTheCdnIsAsked(string mode, string network, bool asked) {
        using (TestGame game = new TestGame()) {
            string cdn = MakeCdn(game, "UPDATE_MODE=" + mode);
            // Port 0 makes the system choose a free port; the probe is stopped so HttpListener can
            // bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port, requests = 0;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Serves files from the CDN folder, 404 for missing ones, counting requests with
            // Interlocked because this loop runs on another thread.
            Task.Run(async () => {
                while (true) {
                    HttpListenerContext c = await server.GetContextAsync();
                    Interlocked.Increment(ref requests);
                    string file = Path.Combine(cdn, c.Request.Url.AbsolutePath.TrimStart('/'));
                    c.Response.StatusCode = File.Exists(file) ? 200 : 404;
                    if (File.Exists(file)) c.Response.OutputStream.Write(File.ReadAllBytes(file));
                    c.Response.Close();
                }
            });
            try {
                Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", network);
                // Replaces the folder CDN line MakeCdn wrote with the HTTP address.
                Configure(game, "CDN=http://127.0.0.1:" + port);
                game.Boot();
                Assert.Equal(asked, requests > 0);
                Assert.Equal(asked ? "GO" : "PLAY", TestGame.Text("Text_Play").text);
            } finally {
                // Runs even when an assertion fails, so the reachability setting and the listener
                // do not leak into later tests.
                Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", null);
                server.Stop();
            }
        }
    }

    [Fact]
    public void AForcedUpdateRetriesEveryFiveSecondsUntilItCompletes() {
        using (TestGame game = new TestGame()) {
            string sheet = Path.Combine(MakeCdn(game, "UPDATE_MODE=Force"), TextSheet);
            // Without the changed sheet the forced update cannot complete.
            File.Move(sheet, sheet + ".away");
            GameHost.Boot();
            Assert.True(GameHost.RunUntil(() => GameObject.Find("Text_status")?.GetComponent<Text>().text == "服务器资源更新不完整，正在重试……", 10));
            int attempt = Pref(WPlayerPrefsKey.Pre_manifest_version_code);
            // The version attempt stays put for 4.9 s and goes up by one by 5.1 s, a retry every
            // five seconds, and the menu stays hidden meanwhile.
            Player.Run(4.9f);
            Assert.Equal(attempt, Pref(WPlayerPrefsKey.Pre_manifest_version_code));
            Player.Run(0.2f);
            Assert.Equal(attempt + 1, Pref(WPlayerPrefsKey.Pre_manifest_version_code));
            Assert.False(GameHost.MainMenuShown());
            // With the sheet back, the next retry completes and the menu opens.
            File.Move(sheet + ".away", sheet);
            Assert.True(GameHost.RunUntil(GameHost.MainMenuShown, 10));
            Assert.Equal("GO", TestGame.Text("Text_Play").text);
        }
    }

    [Theory]
    [InlineData("", "ChineseSimplified", "开始")]
    [InlineData("English", "ChineseTraditional", "PLAY")]
    public void TheForcedOrTheSystemLanguagePicksTheTextColumn(string forced, string system, string play) {
        using (TestGame game = new TestGame()) {
            game.CopyPack();
            Configure(game, "FORCE_LANGUAGE=" + forced);
            Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", system);
            try {
                game.Boot();
                Assert.Equal(play, TestGame.Text("Text_Play").text);
            } finally {
                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null);
            }
        }
    }

    [Fact]
    public void ChangingTheLanguageWhileRunningSetsTheTextsOfEveryLoadedPanel() {
        using (TestGame game = new TestGame()) {
            game.Boot();
            TestGame.Click("Button_Play");
            Player.Run(1);
            TestGame.Click("Button_pause");
            Player.Run(1);
            // No frame is stepped: setting the language updates texts at once, including the
            // closed main panel's, reached through transform.Find.
            ClientConfig.LANGUAGE = SystemLanguage.ChineseSimplified;
            Assert.Equal("暂停", TestGame.Text("Text_Pause").text);
            Assert.Equal("开始", WEntry.instance.GetLogic<MainPanel>().gameobject.transform.Find("Button_Play/Text_Play").GetComponent<Text>().text);
        }
    }

    static AudioSource Playing(string clip) {
        // The first source playing the named clip, or null.
        return WEntry.instance.GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip != null && s.clip.name == clip);
    }

    [Fact]
    public void AClickSoundFadesInPlaysItsLoopsAndFadesOutOnUnscaledTimeWhileThePauseHoldsTheGame() {
        using (TestGame game = new TestGame()) {
            // Click row 10010 gets volume 0.5, a 0.1 s fade-in, a 0.05 s fade-out and two loops.
            Edit(game.CopyPack(), AudioSheet, "{\"key\":10010,\"soundType\":1,\"volume\":1,",
                "{\"key\":10010,\"soundType\":1,\"volume\":0.5,\"fadeInTime\":0.1,\"fadeOutTime\":0.05,\"loopCount\":2,");
            game.Boot();
            TestGame.Click("Button_Play");
            Player.Run(1);
            TestGame.Click("Button_pause");
            // The click sound starts on the pause click itself, before any frame is stepped.
            AudioSource click = Playing("sfx");
            Assert.NotNull(click);
            var volumes = new List<float>();
            // One volume sample per frame until the sound stops, capped at 60 frames.
            for (int frame = 0; click.isPlaying && frame < 60; frame++) {
                volumes.Add(click.volume);
                Player.Step();
            }
            // The pause holds scaled time at 0, yet the sound still ran its course, so its fades
            // use unscaled time.
            Assert.Equal(0f, Time.timeScale);
            // 2 loops of the 0.2 s clip, in frames of 1/60 s
            Assert.InRange(volumes.Count, 23, 25);
            // 0.5 × effect volume 1: half of it 0.05 s into the 0.1 s fade-in, a third of it 1/60 s before the end of the 0.05 s fade-out
            Assert.Equal(0.25f, volumes[2], 3);
            // Around 0.2 s the fade-in is over and the full 0.5 plays.
            Assert.Equal(0.5f, volumes[12], 3);
            Assert.Equal(0.5f / 3, volumes[volumes.Count - 1], 3);
        }
    }

    [Fact]
    public void TheSwitchesSetTheVolumesAndTheMusicStopsWhenARoundStarts() {
        using (TestGame game = new TestGame()) {
            string pack = game.CopyPack();
            // Music row 10021 gets volume 0.8.
            Edit(pack, AudioSheet, "{\"key\":10021,\"volume\":1,", "{\"key\":10021,\"volume\":0.8,");
            Edit(pack, AudioSheet, "\"key\":10010,\"soundType\":1,\"volume\":1,\"random\":10000", "\"key\":10010,\"soundType\":1,\"volume\":1,\"random\":0");
            game.Boot();
            WAudioManager audio = WEntry.instance.GetManager<WAudioManager>();
            // the music asked for again after it was stopped while loading plays once loaded
            audio.Stop(10021);
            audio.Play(10021);
            audio.Stop(10021);
            audio.Play(10021);
            Assert.True(GameHost.RunUntil(() => Playing("bgm") != null, 1));
            AudioSource bgm = Playing("bgm");
            // Music volume is the row's 0.8 × global 1.
            Assert.Equal(0.8f, bgm.volume, 3);
            audio.globalVolume = 0.5f;
            Player.Step();
            // After one step, global 0.5 × row 0.8 gives 0.4.
            Assert.Equal(0.4f, bgm.volume, 3);
            audio.globalVolume = 1;
            TestGame.Click("button_sound");
            // The sound switch mutes the music, and a second press restores 0.8.
            Assert.Equal(0f, bgm.volume);
            TestGame.Click("button_sound");
            Assert.Equal(0.8f, bgm.volume, 3);
            TestGame.Click("button_effect");
            Assert.Equal(0f, audio.effect_volume);
            // the click sound's row has no chance out of 10000 to play
            Assert.Null(Playing("sfx"));

            TestGame.Click("Button_Play");
            // The music stops on the Play click itself.
            Assert.False(bgm.isPlaying);
            Player.Run(1);
            TestGame.Click("Button_pause");
            // These switches toggle the same state as the menu's: music goes from on to 0 and
            // effects from 0 back to 1.
            TestGame.Click("button_sound");
            TestGame.Click("button_effect");
            Assert.Equal(0f, audio.music_volume);
            Assert.Equal(1f, audio.effect_volume);
            TestGame.Click("Button_continue");
            WEntry.instance.GetManager<FenvaNix.SceneManager>().GetLogic<StandardGameScene>().OnGameOver();
            Player.Run(1);
            // The game over panel's switches flip both back again.
            TestGame.Click("Button_Sound");
            TestGame.Click("Button_Effect");
            Assert.Equal(1f, audio.music_volume);
            Assert.Equal(0f, audio.effect_volume);
        }
    }
}
