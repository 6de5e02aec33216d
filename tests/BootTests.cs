/*
 * Tests the start-up path of the whole game, each inside a disposable TestGame. They cover a first
 * start from preset PlayerPrefs to the main menu, a second start whose bundles come from the
 * cache, a start without client_config.txt, and whether a pack is cached depending on the minimum
 * version written into its version bundle. Where GameHost.Boot is called, the test then advances
 * frames itself with GameHost.RunUntil and its predicate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests {

    [Fact]
    public void FirstStartVerifiesLoadsAndOpensTheMainMenuWithTheSavedState() {
        using (TestGame game = new TestGame()) {
            // These saved values are set before the boot, so the menu must show them: 42 gives
            // "BEST 42" and 7 gives "7", both checked below.
            PlayerPrefs.SetInt("Player_MaxScore", 42);
            PlayerPrefs.SetInt("PlayerGold", 7);
            PlayerPrefs.SetInt("MusicBGMOnOff", 0);
            GameHost.Boot();
            HashSet<string> statuses = new HashSet<string>();
            HashSet<string> progress = new HashSet<string>();
            // Status and progress objects are looked up on every call because they may exist only
            // while loading. The sets keep each distinct text seen until the main menu is shown.
            Assert.True(GameHost.RunUntil(() => {
                if (GameObject.Find("Text_status") != null) statuses.Add(TestGame.Text("Text_status").text);
                if (GameObject.Find("Text_progress") != null) progress.Add(TestGame.Text("Text_progress").text);
                return GameHost.MainMenuShown();
            }, 60));
            Assert.Contains(statuses, s => s.Length > 0);
            Assert.Contains(progress, s => s.EndsWith("%"));
            Assert.Equal("BEST 42", TestGame.Text("Text_BestRecord").text);
            Assert.Equal("7", TestGame.Text("money_count").text);
            Assert.Equal("btn_music_off", GameObject.Find("button_sound").GetComponent<Button>().image.sprite.name);
            Assert.Equal("btn_sound_on", GameObject.Find("button_effect").GetComponent<Button>().image.sprite.name);
            Assert.Contains(WEntry.instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "bgm");
        }
    }

    [Fact]
    public void SecondStartTakesTheBundlesFromTheCacheAndShowsTheSavedGold() {
        using (TestGame game = new TestGame()) {
            // The first Boot fills the cache. Gold is saved only after it, so the "123" checked
            // later must come from the second start.
            string pack = game.CopyPack();
            game.Boot();
            PlayerPrefs.SetInt("PlayerGold", 123);
            // only the version info and the manifest stay in the pack: every other bundle must come from the cache
            foreach (string file in Directory.GetFiles(Path.Combine(pack, "bundle_resources", "assets"), "*", SearchOption.AllDirectories)) {
                if (!file.EndsWith("version.asset.bundle")) File.Delete(file);
            }
            game.Boot();
            Assert.Equal("123", TestGame.Text("money_count").text);
        }
    }

    [Fact]
    public void AMissingConfigStartsWithTheDefaults() {
        using (TestGame game = new TestGame()) {
            File.Delete(Path.Combine(game.CopyPack(), "client_config.txt"));
            game.Boot();
            Assert.Equal(EAssetsUpdateMode.Off, ClientConfig.UPDATE_MODE);
            Assert.Equal(4, ClientConfig.WWW_SYNC_NUM);
            Assert.Equal("PLAY", TestGame.Text("Text_Play").text);
        }
    }

    [Theory]
    [InlineData("2.0.0", false)]
    [InlineData("1.0", false)]
    [InlineData("0.1.0", true)] // the first part that differs decides
    public void APackIsCachedFromOnlyIfItSupportsThisVersion(string minVersion, bool cached) {
        using (TestGame game = new TestGame()) {
            string version = Path.Combine(game.CopyPack(), "bundle_resources", "assets", "version.asset.bundle");
            // The quoted "1.0.0" in the copied version bundle is replaced with the case's minimum
            // version. Only "0.1.0" is expected to allow caching.
            File.WriteAllText(version, File.ReadAllText(version).Replace("\"1.0.0\"", "\"" + minVersion + "\""));
            GameHost.Boot();
            // Stops as soon as the game machine exists and has left WVerifyCacheState. The two
            // checks below then read the outcome of the cache step.
            Assert.True(GameHost.RunUntil(() => WEntry.instance.gameMachine != null && !(WEntry.instance.gameMachine.currentState is WVerifyCacheState), 30));
            Assert.Equal(cached, PlayerPrefs.HasKey(WPlayerPrefsKey.Valid_full_manifest_version_code.ToString()));
            // Any file named "__data" anywhere under game.Data counts as cached content.
            Assert.Equal(cached, Directory.GetFiles(game.Data, "__data", SearchOption.AllDirectories).Length > 0);
        }
    }
}
