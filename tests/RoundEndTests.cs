/*
 * Drives whole rounds through TestGame's host with static helpers: Play sets the SDK's online
 * parameters and starts a round, Kill sends balls into the Dead zone one by one, and the other
 * helpers read back the objects on screen, the board's width, saved preferences, the audio state
 * and the SDK lines printed to the output. Tests then step or run game time and assert on object
 * names, so the naming of balls (ball0, ball1, ... and dead once killed) is what ties the steps
 * together. Counters such as MyDefine.PauseCount and MyDefine.GameoverCount are read before
 * acting, so the assertions hold whatever their starting values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FenvaNix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The end of a round through the host: deaths (a ball entering Dead), the dead panel's revive,
// game over, pause and the in-round ad.
public class RoundEndTests {

    /// <summary>
    /// Go returns null for a name with no object, so being shown means existing under that name; a
    /// killed ball renamed dead no longer counts under its old name.
    /// </summary>
    static bool Shown(string node) { return Go(node) != null; }
    static string Text(string node) { return TestGame.Text(node).text; }
    /// <summary>
    /// The board's drawn width, 1.2 at full length, which the shrink steps tested below scale down.
    /// </summary>
    static float BoardWidth() { return Go("BoardBase").GetComponentInChildren<SpriteRenderer>().size.x; }
    /// <summary>
    /// Runs game time until any power-up name exists or the limit passes, and returns whether one
    /// appeared.
    /// </summary>
    static bool PowerUpIn(float seconds) { return GameHost.RunUntil(() => PowerUps.Any(Shown), seconds); }
    static WAudioManager Audio() { return WEntry.instance.GetManager<WAudioManager>(); }
    static bool Music() { return WEntry.instance.GetComponentsInChildren<AudioSource>().Any(a => a.isPlaying && a.clip.name == "bgm"); }
    // Live balls by name (after a revive or an ad, names repeat).
    static int Live() { return Enumerable.Range(0, 50).Count(i => Shown("ball" + i)); }

    /// <summary>
    /// Assigned before TestGame.Play starts the round, so the round starts with the ad and rate
    /// options each test passes.
    /// </summary>
    static TestGame Play(string online = null) {
        MagicSdkAgent.OnlineParams = online;
        return TestGame.Play();
    }

    // Kills the first live ball (InitBalls names each batch ball0, ball1, ...) and renames it.
    static List<GameObject> Kill(int n) {
        return Enumerable.Range(0, n).Select(_ => {
            // Scans ball0 to ball49 afresh on each pass; First throws when none is left, so n must
            // not exceed the live balls.
            GameObject ball = Enumerable.Range(0, 50).Select(i => Go("ball" + i)).First(g => g != null);
            Player.Trigger(ball, Go("Dead"), true);
            // Renaming takes the ball out of the next scan and out of Live, while the returned
            // objects let a test check them later whatever their names become.
            ball.name = "dead";
            return ball;
        }).ToList();
    }

    static bool Sounds(int id) {
        // Reads the manager's private _audios list by reflection, so renaming that field breaks
        // this helper; entries with no config are skipped by the null-conditional.
        return ((List<WAudio>)typeof(WAudioManager).GetField("_audios", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Audio())).Any(a => a.config?.key == id);
    }

    // The music and effect switches of the pause or game-over panel flip, save and set the volumes.
    static void Switches(string music, string effect) {
        // The first pair of clicks turns both off, checked in the preferences, the button sprites
        // and the volumes; the second pair restores volumes of 1, so the test leaves sound on.
        Command("click " + music);
        Command("click " + effect);
        Assert.True(PlayerPrefs.GetInt("MusicBGMOnOff") == 0 && PlayerPrefs.GetInt("MusicEffectOnOff") == 0);
        Assert.Equal("btn_music_off btn_sound_off", Go(music).GetComponent<Image>().sprite.name + " " + Go(effect).GetComponent<Image>().sprite.name);
        Assert.True(Audio().music_volume == 0 && Audio().effect_volume == 0);
        Command("click " + music);
        Command("click " + effect);
        Assert.True(Audio().music_volume == 1 && Audio().effect_volume == 1);
    }

    [Fact]
    public void DeadBallsLeaveTheRoundTheBoardShortensRowByRowAndTheLastOneEndsIt() {
        using (TestGame game = Play()) {
            Command("click Button_watchads"); // 60 balls
            // 29 deaths leave 31 of 60, still above the first step, so the board keeps its 1.2.
            List<GameObject> dead = Kill(29);
            // A killed ball's trail is switched off at once.
            Assert.False(dead[0].GetComponentInChildren<TrailRenderer>().enabled);
            Assert.Equal(1.2f, BoardWidth(), 3);
            dead.AddRange(Kill(1)); // 30 left: 80 % over 1 s
            Player.Run(0.5f);
            // Halfway through the one-second shrink from 1.2 toward 0.96.
            Assert.InRange(BoardWidth(), 1.0f, 1.15f);
            Player.Run(0.55f);
            // 1.2 × 0.8 = 0.96 once the shrink has run its second.
            Assert.Equal(0.96f, BoardWidth(), 3);
            dead.AddRange(Kill(15)); // 15 left: 60 %
            Player.Run(1.05f);
            // 1.2 × 0.6 = 0.72.
            Assert.Equal(0.72f, BoardWidth(), 3);
            dead.AddRange(Kill(14)); // 5 left: 40 %, and no row beyond
            Player.Run(1.05f);
            // 1.2 × 0.4 = 0.48.
            Assert.Equal(0.48f, BoardWidth(), 3);
            // One ball is still live (60 − 29 − 1 − 15 − 14), so the dead panel stays closed; the
            // 60th death opens it on the next step.
            Assert.False(Shown("dead_panel"));
            dead.AddRange(Kill(1));
            Player.Step();
            Assert.True(Shown("dead_panel"));
            Command("click Button_WatchAds"); // 30 more
            Player.Run(0.5f);
            dead.AddRange(Kill(20));
            Player.Step();
            // 60 entries from before the revive plus 20 since, all still active.
            Assert.Equal(80, dead.Count(g => g.activeSelf));
            dead.AddRange(Kill(1));
            Player.Step();
            // The 81st entry is active yet the count stays 80, so exactly one earlier entry is no
            // longer active.
            Assert.Equal(80, dead.Count(g => g.activeSelf));
            Assert.True(dead.Last().activeSelf);
        }
    }

    [Fact]
    public void TheDeadPanelCountsDownFrom10AndItsVideoRevivesTheRoundOnce() {
        using (TestGame game = Play()) {
            // the balls die while the channel shoots them: the shooting group ends
            for (int i = 0; i < 8; i++) Player.Trigger(Go("ball" + i), Go("WaitForEnterChannel"), true);
            // Waits for the first shot of that group, which turns ball0's body simulation on.
            Assert.True(GameHost.RunUntil(() => Go("ball0").GetComponentInChildren<Rigidbody2D>().simulated, 6));
            // Kill(50) also takes the balls still inside the channel.
            Kill(50);
            Player.Step();
            Assert.True(Shown("dead_panel"));
            // Running on with no live ball must not log that error.
            Assert.DoesNotContain("balllist is empty", Errors(() => Player.Run(2.5f)));
            // 7.5 of 10 seconds remain: the text shows 8 and the ring's fill is 7.5 / 10 = 0.75.
            Assert.Equal("8", Text("CountDownText"));
            Assert.Equal(0.75f, Go("CountDownContent").GetComponent<Image>().fillAmount, 2);
            Assert.Contains("SDK: showVideo()", Output(() => Command("click Button_WatchAds")));
            Player.Run(1.1f);
            Assert.False(Shown("dead_panel"));
            // The revive brings 30 balls, ball0 to ball29, in the level-1 white.
            Assert.Equal(30, Live());
            Assert.Equal(Color.white, Go("ball29").GetComponentInChildren<SpriteRenderer>().color);
            // 30 balls give the 80 % board, 1.2 × 0.8 = 0.96, at its height of 0.16.
            Assert.Equal("(0.96, 0.16)", Go("BoardBase").GetComponentInChildren<SpriteRenderer>().size.ToString());
            // Ten more seconds pass without a game over while the revived balls live.
            Player.Run(10);
            Assert.False(Shown("gameover_panel"));
            Kill(30);
            Player.Step();
            // When all balls die a second time the round ends at once with no second dead panel:
            // the video revives only once.
            Assert.True(Shown("gameover_panel") && !Shown("dead_panel"));
        }
    }

    [Fact]
    public void UnrevivedTheRoundEndsAt0TheWorldIsCleanedAndANewBestGetsFireworks() {
        using (TestGame game = Play("in_app_ad_opts={interstitial_start=1}{ad_interstitial=1}")) {
            int overs = MyDefine.GameoverCount;
            // Three scoring balls make the round's score 3, the new best checked below.
            for (int i = 0; i < 3; i++) Player.Trigger(Go("ball" + i), Go("CalculateScore"), true);
            Kill(50);
            Player.Run(9.5f);
            // 0.5 s remain and the text still shows 1.
            Assert.Equal("1", Text("CountDownText"));
            // Collects the SDK lines printed while the countdown reaches 0 and the game-over panel
            // opens.
            string sdk = Output(() => GameHost.RunUntil(() => Shown("gameover_panel"), 1));
            // The fireworks are timed from this moment.
            float over = Time.time;
            Assert.Equal("0", Text("CountDownText"));
            Player.Run(0.1f); // a first opening's queued OnGameOver replays 0.1 s after DoStart
            Assert.Contains("SDK: failLevel(level_0)", sdk);
            Assert.Contains("SDK: showInterstitial(main)", sdk);
            Assert.Equal(overs + 1, MyDefine.GameoverCount);
            Assert.Equal(1, PlayerPrefs.GetInt("PlayTimeTrack"));
            // Ending the round removes the board, the ball base, the killed balls and the listed
            // zones and obstacle.
            Assert.All(new[] { "BoardBase", "BallBase", "dead", "Dead", "CalculateScore", "Obstacle", "Text_addScore" }, n => Assert.False(Shown(n)));
            Assert.Equal("3 BEST 3", Text("Text_CurRecord") + " " + Text("Text_BestRecord"));
            Assert.Equal(3, PlayerPrefs.GetInt("Player_MaxScore"));
            // A new best turns the current score orange, shows Text_NewRecord in place of the
            // title and plays the sound keyed 10020.
            Assert.Equal(new Color(1, 0.5f, 0), TestGame.Text("Text_CurRecord").color);
            Assert.True(Shown("Text_NewRecord") && !Shown("Text_Title") && Sounds(10020));
            // The time after game over at which each firework object appears, or -1 if it does not
            // within 2 s; the first comes about 0.6 s in and each next one about 0.5 s later.
            float[] at = new[] { "yanhua1", "yanhua2", "yanhua3" }.Select(y => GameHost.RunUntil(() => Shown(y), 2) ? Time.time - over : -1).ToArray();
            Assert.InRange(at[0], 0.58f, 0.63f);
            Assert.InRange(at[1] - at[0], 0.48f, 0.53f);
            Assert.InRange(at[2] - at[1], 0.48f, 0.53f);
            Assert.True(Shown("yanhua1") && Shown("yanhua2"));
            // With the round over, no power-up appears in 12 s.
            Assert.False(PowerUpIn(12));
        }
    }

    [Fact]
    public void ReplayStartsANewRoundWhoseScoreGetsThePlainTitleAndTheRatePanelThenHomeReturns() {
        using (TestGame game = Play("in_app_ad_opts={interstitial_start=1}{ad_interstitial=1};in_app_opts={rate_pop=2}")) {
            // Without a video the dead panel is skipped and the round ends on the last death.
            MagicSdkAgent.HasVideo = false;
            Player.Trigger(Go("ball0"), Go("CalculateScore"), true);
            Kill(50);
            Player.Step();
            Assert.True(Shown("gameover_panel") && !Shown("dead_panel"));
            Player.Run(1.1f);
            Command("click Button_Replay");
            // 0.45 s after Replay the old world is gone, and by 0.55 s the new one has its 50
            // balls.
            Player.Run(0.45f);
            Assert.False(Shown("BoardBase"));
            Player.Run(0.1f);
            Assert.Equal(50, Live());
            // The new round starts level_0 again on its first press.
            Assert.Contains("SDK: startLevel(level_0)", Output(() => Command("down TouchBG")));
            Player.Trigger(Go("ball0"), Go("CalculateScore"), true);
            Player.Step();
            Assert.Equal("1", Text("Text_score")); // from 0 again
            // This game over shows no interstitial but opens the rate panel.
            string sdk = Output(() => { Kill(50); Player.Run(1.1f); });
            Assert.DoesNotContain("showInterstitial", sdk);
            Assert.True(Shown("rate_panel"));
            Assert.Equal("1 BEST 1", Text("Text_CurRecord") + " " + Text("Text_BestRecord")); // a tie is no record
            Assert.Equal(Color.white, TestGame.Text("Text_CurRecord").color);
            Assert.True(Shown("Text_Title") && !Shown("Text_NewRecord"));
            Player.Run(1);
            // A score that only ties the best launches no fireworks.
            Assert.False(Shown("yanhua1") || Shown("yanhua2") || Shown("yanhua3"));
            // The game-over panel's switches behave as the pause panel's do.
            Switches("Button_Sound", "Button_Effect");
            Command("click Button_Home");
            Player.Run(1.1f);
            // Home, 1.1 s later, leaves only the main panel of these and plays the bgm clip.
            Assert.True(Shown("main_panel") && !Shown("gaming_panel") && !Shown("gameover_panel") && !Shown("rate_panel"));
            Assert.True(Music());
        }
    }

    [Fact]
    public void PausePausesEveryTweenAndContinueResumes() {
        using (TestGame game = Play("in_app_ad_opts={interstitial_start=0}{ad_interstitial=2}")) {
            PlayerPrefs.SetInt("HasRated", 1);
            // Whether this pause shows an interstitial follows the parity of its ordinal: with
            // PauseCount at 3 this is the fourth pause and it shows one, and the fifth, below,
            // does not.
            bool even = (MyDefine.PauseCount + 1) % 2 == 0;
            Assert.Equal(even, Output(() => Command("click Button_pause")).Contains("SDK: showInterstitial(main)"));
            // Pausing stops time at once.
            Assert.True(Time.timeScale == 0 && Shown("pause_panel"));
            // No power-up spawns while paused.
            Assert.False(PowerUpIn(11));
            Switches("button_sound", "button_effect");
            Command("click Button_continue");
            // Continue restores time at once, while the panel is gone only by 1.1 s.
            Assert.Equal(1, Time.timeScale);
            Player.Run(1.1f);
            Assert.False(Shown("pause_panel"));
            // Power-ups spawn again after the resume.
            Assert.True(PowerUpIn(11));
            Assert.Equal(!even, Output(() => Command("click Button_pause")).Contains("SDK: showInterstitial(main)"));
        }
    }

    [Fact]
    public void FocusAndThePKeyPauseUntilRestartThenHomeReturns() {
        using (TestGame game = Play()) {
            // Losing focus pauses as the button does, and regaining it resumes without a click.
            Command("focus off");
            Assert.True(Time.timeScale == 0 && Shown("pause_panel"));
            Command("focus on");
            Assert.Equal(1, Time.timeScale);
            Player.Run(1.1f);
            Command("key P");
            // Time scale sampled 0, 0.65, 0.75 and 1.45 s after the P key: paused, paused,
            // running, paused again.
            float[] scales = new[] { 0, 0.65f, 0.1f, 0.7f }.Select(t => { Player.Run(t); return Time.timeScale; }).ToArray();
            Assert.Equal(new float[] { 0, 0, 1, 0 }, scales);
            Command("click Button_Restart");
            // Restart clears the world at once; 2 s later time runs and 50 balls are back.
            Assert.False(Shown("BoardBase"));
            Player.Run(2);
            Assert.True(Time.timeScale == 1 && Live() == 50);
            Command("click Button_pause");
            Command("click Button_Home");
            Player.Run(1.1f);
            // Home from the pause panel also sets the time scale back to 1 and removes the board.
            Assert.True(Time.timeScale == 1 && Shown("main_panel") && !Shown("gaming_panel") && !Shown("pause_panel") && !Shown("BoardBase"));
            Assert.True(Music());
        }
    }

    [Fact]
    public void TheInRoundAdShowsWithAVideoAdds10Level2BallsAndSlidesAside3SecondsIn() {
        // With no video at the start the round offers no in-round ad; the video is then made
        // available and the round restarted so the new round offers it.
        MagicSdkAgent.HasVideo = false;
        using (TestGame game = Play()) {
            Assert.False(Shown("Button_watchads"));
            MagicSdkAgent.HasVideo = true;
            Command("click Button_pause");
            Command("click Button_Restart");
            Player.Run(0.55f);
            Command("down TouchBG");
            GameObject ads = Go("Button_watchads");
            Player.Run(2.95f);
            // 2.95 s after the first press the button still sits at x -346.
            Assert.Equal(-346, ads.transform.localPosition.x, 1);
            Player.Run(0.1f);
            // Just past 3 s it is sliding aside and ignores clicks, so the click below leaves it
            // shown.
            Assert.False(ads.GetComponent<Button>().interactable);
            Command("click Button_watchads");
            Assert.True(ads.activeSelf);
            Player.Run(0.5f);
            // Its slide has ended at x -576, where a click shows the video and hides the button.
            Assert.Equal(-576, ads.transform.localPosition.x, 1);
            Assert.Contains("SDK: showVideo()", Output(() => Command("click Button_watchads")));
            Assert.False(ads.activeSelf);
            StandardGameScene scene = WEntry.instance.GetManager<FenvaNix.SceneManager>().GetLogic<StandardGameScene>();
            Assert.False(scene.OnWatchAddBallAds()); // for 3 s
            Player.Run(0.5f);
            // 50 balls plus the 10 added make 60: the 59th death leaves the panel closed and the
            // 60th opens it.
            List<GameObject> dead = Kill(59);
            Player.Step();
            Assert.False(Shown("dead_panel"));
            dead.AddRange(Kill(1));
            Player.Step();
            Assert.True(Shown("dead_panel"));
            // The 10 added balls carry the level-2 colour.
            Assert.Equal(10, dead.Count(g => g.GetComponentInChildren<SpriteRenderer>().color.Equals(new Color(0.3f, 0.8f, 1))));
            Player.Run(2.5f);
            // Once 3 s have passed since the video, the scene accepts the ad reward again.
            Assert.True(scene.OnWatchAddBallAds());
        }
    }
}
