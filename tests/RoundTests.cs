/*
 * Plays single rounds through TestGame's host and checks the world, the queue of balls in the
 * channel, the shots, the buffs and power-ups, the score and the board's drag through object
 * positions, velocities, layers, colours and printed SDK lines. Balls are looked up by name and
 * followed through their loaded model, whose Rigidbody2D is simulated when a ball is shot or free
 * and not while it waits in the channel. Some tests edit the game's sheet data files through
 * Sheet, inside the callback they pass to Play, to pin the random buff weights or the shooting
 * rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// A round through the host: Play, the first press on TouchBG, then triggers and collisions delivered
// by object name (balls ballN, buffs by their BuffType, the board BoardBase) as the physics engine would.
public class RoundTests {

    static Rigidbody2D Body(string ball) { return Go(ball).GetComponentInChildren<Rigidbody2D>(); }
    static SpriteRenderer Look(string ball) { return Go(ball).GetComponentInChildren<SpriteRenderer>(); }
    // A ball moves as its loaded model (the root stays at the spawn point); other objects as their root.
    static Vector2 At(string name) { return (Body(name) ?? (Component)Go(name).transform).transform.position; }
    static string Score() { return TestGame.Text("Text_score").text; }
    static void Enter(string ball, string zone) { Player.Trigger(Go(ball), Go(zone), true); }
    /// <summary>
    /// Rounded to 3 decimals so speeds compare exactly with the configured 4, 5 and 6.
    /// </summary>
    static double Speed(string ball) { Vector2 v = Body(ball).velocity; return Math.Round(Math.Sqrt(v.x * v.x + v.y * v.y), 3); }
    static void Near(Vector2 expected, Vector2 actual) {
        // The sum of the x and y differences must stay under 0.01: an error of 0.006 in x and
        // 0.005 in y (0.011) fails.
        Assert.True(Math.Abs(expected.x - actual.x) + Math.Abs(expected.y - actual.y) < 0.01, expected + " != " + actual);
    }

    static void Sheet(TestGame game, string sheet, Func<string, string> change) {
        // For buff this rewrites .../wxlsxassets/buffsheetdata.asset.bundle in the game's pack
        // with the text the change function returns.
        string path = Path.Combine(game.Pack, "bundle_resources", "assets", "wxlsxassets", sheet + "sheetdata.asset.bundle");
        File.WriteAllText(path, change(File.ReadAllText(path)));
    }

    // Waits until the power-up's model (with its trigger) has loaded.
    static void PowerUp(string name) {
        // The name can exist before the collider does, which the ?. and the collider check both
        // allow for.
        Assert.True(GameHost.RunUntil(() => Go(name)?.GetComponentInChildren<Collider2D>() != null, 300), name + " never appeared");
    }

    [Fact]
    public void PlayBuildsTheWorldAndOpensTheGamingPanel() {
        using (TestGame game = new TestGame()) {
            // Set before Boot so the banner options are in place when the game starts.
            MagicSdkAgent.OnlineParams = "in_app_ad_opts={banner_start=-1}{ad_banner=1}";
            PlayerPrefs.SetInt("PlayerGold", 5);
            game.Boot();
            // Play, plus 1.5 s, shows a banner and replaces the main panel with the round's world.
            Assert.Contains("SDK: showBanner(", Output(() => { Command("click Button_Play"); Player.Run(1.5f); }));
            Assert.Null(Go("main_panel"));
            Assert.True(Go("Obstacle") && Go("PreventFall"));
            Near(new Vector2(0, -2.17f), At("BoardBase"));
            Near(new Vector2(0, 4.64f), At("WaitForEnterChannel"));
            Assert.All(new[] { "CalculateScore", "ForceUp", "ForceLeft", "EnterChannel", "ForceDown", "RecoverCollision", "Dead", "EnterTop" }, b => Assert.NotNull(Go(b)));
            // All 50 balls start at level 1: sprite ball_01, white.
            Assert.All(Enumerable.Range(0, 50), i => Assert.Equal("ball_01 " + Color.white, Look("ball" + i).sprite.name + " " + Look("ball" + i).color));
            Assert.Equal("0", Score());
            Assert.Equal("5", TestGame.Text("money_count").text);
            Assert.Equal("DRAG TO MOVE", TestGame.Text("Text_DragToMov").text);
            // The finger hint animates: its x changes within 0.2 s.
            float x = Go("Image_finger").transform.localPosition.x;
            Player.Run(0.2f);
            Assert.NotEqual(x, Go("Image_finger").transform.localPosition.x);
        }
    }

    [Fact]
    public void TheFirstPressOnTouchBGBeginsTheRoundOnce() {
        using (TestGame game = Play(false)) {
            // The first press starts level_0 and removes the finger, the hint text and
            // PreventFall.
            Assert.Contains("SDK: startLevel(level_0)", Output(() => Command("down TouchBG")));
            Assert.Null(Go("Image_finger"));
            Assert.Null(Go("Text_DragToMov"));
            Assert.Null(Go("PreventFall"));
            Enter("ball0", "WaitForEnterChannel");
            // The round now shoots and spawns power-ups on its own.
            Assert.True(GameHost.RunUntil(() => Body("ball0").simulated, 4), "no group shot");
            Assert.True(GameHost.RunUntil(() => PowerUps.Any(u => Go(u) != null), 11), "no power-up");
            Command("up TouchBG");
            // A later press in the same round starts no level.
            Assert.DoesNotContain("startLevel", Output(() => Command("down TouchBG")));
        }
    }

    [Fact]
    public void TheBallInSlot18IsShotFromTheLaunchPointOneEvery015Seconds() {
        using (TestGame game = Play()) {
            for (int i = 0; i < 8; i++) Enter("ball" + i, "WaitForEnterChannel");
            List<float> shots = new List<float>();
            for (int i = 0; i < 8; i++) {
                string ball = "ball" + i;
                // A ball's body turns simulated when it is shot; the time of each shot is kept.
                Assert.True(GameHost.RunUntil(() => Body(ball).simulated, 6));
                shots.Add(Time.time);
                // Each shot leaves from (-2.78, 0.77), upward between 20° and 70°, at one of the
                // configured speeds.
                Near(new Vector2(-2.78f, 0.77f), At(ball));
                Vector2 v = Body(ball).velocity;
                double angle = Math.Atan2(v.y, v.x) * 180 / Math.PI;
                Assert.InRange(angle, 20, 70);
                Assert.Contains(Speed(ball), new[] { 4.0, 5, 6 });
                // Only after the first shot is the queue's advance checked.
                if (i > 0) continue;
                // the queue moves up one slot: ball1 is in slot 18
                Player.Run(0.1f);
                Near(new Vector2(-2.78f, 0.77f), At("ball1"));
            }
            List<float> gaps = shots.Zip(shots.Skip(1), (a, b) => b - a).ToList();
            // Shots within a group are 0.15 s apart (±0.02); the pause between groups lies in 0.95
            // to 1.67 s.
            Assert.All(gaps, g => Assert.True(Math.Abs(g - 0.15) < 0.02 || g >= 0.95 && g <= 1.67, "gap " + g));
            // At least one such pause falls within the 8 shots, so a group holds fewer than 8
            // balls.
            Assert.Contains(gaps, g => g > 0.9f);
        }
    }

    [Fact]
    public void TheChannelQueuesBallsIntoItsHighestEmptySlots() {
        using (TestGame game = Play(false)) {
            Body("ball0").velocity = new Vector2(0, -3);
            for (int i = 0; i < 22; i++) Enter("ball" + i, "WaitForEnterChannel");
            // Entering the channel zeroes the velocity the ball had.
            Assert.Equal(Vector2.zero, Body("ball0").velocity);
            // Trigger with false reports ball21 leaving the zone.
            Player.Trigger(Go("ball21"), Go("WaitForEnterChannel"), false);
            // one ball every 0.09 s starts its walk along the channel
            Vector2 spawn = At("ball3");
            float start = Time.time;
            Assert.True(GameHost.RunUntil(() => !At("ball3").Equals(spawn), 1));
            // ball3 is the fourth to start: 3 × 0.09 = 0.27 s after ball0.
            Assert.InRange(Time.time - start, 0.27f, 0.34f);
            Player.Run(4);
            // After 4 s ball0 has reached the launch point, slot 18, and ball8 and ball18 sit at
            // their own places along the channel.
            Near(new Vector2(-2.78f, 0.77f), At("ball0"));
            Near(new Vector2(-3.276f, 3.461f), At("ball8"));
            Near(new Vector2(-0.02f, 4.294f), At("ball18"));
            // full: ball19 and ball20 wait; ball21 left before its turn and never comes
            Assert.True(Body("ball19").simulated && Body("ball20").simulated);
            Command("down TouchBG");
            // The press starts shooting, which frees a slot that ball20 then takes.
            Assert.True(GameHost.RunUntil(() => !Body("ball20").simulated, 4));
            Player.Run(3);
            Assert.True(Body("ball21").simulated);
        }
    }

    [Fact]
    public void BuffsChangeTheBallThatEntersThem() {
        using (TestGame game = Play()) {
            Enter("ball0", "ForceUp");
            // ForceUp places the ball at x 3.26 and sends it straight up at 15.
            Assert.Equal(3.26f, At("ball0").x, 3);
            Assert.Equal(new Vector2(0, 15), Body("ball0").velocity);
            Enter("ball1", "ForceDown");
            // ForceDown sets a velocity of (10, 4).
            Assert.Equal(new Vector2(10, 4), Body("ball1").velocity);
            Enter("ball2", "RecoverCollision");
            // RecoverCollision, EnterTop and EnterChannel each move the ball's body to their own
            // layer: 16, 17 and 11.
            Assert.Equal(16, Body("ball2").gameObject.layer);
            Enter("ball2", "EnterTop");
            Assert.Equal(17, Body("ball2").gameObject.layer);
            Enter("ball3", "EnterChannel");
            Assert.Equal(11, Body("ball3").gameObject.layer);

            Enter("ball4", "CalculateScore");
            Player.Step();
            // A ball at level 1 scores 1, shown as +1.
            Assert.Equal("1", Score());
            Assert.Contains("Text_addScore: +1", GameHost.Screen());

            PowerUp("AddScore");
            // The pickup's renderer is kept to check later that its colour cycle stopped.
            SpriteRenderer pickup = Look("AddScore");
            Enter("ball5", "AddScore");
            Player.Step();
            // One AddScore takes the ball to level 2, light blue, shown as X2.
            Assert.Equal(new Color(0.3f, 0.8f, 1), Look("ball5").color);
            Assert.Contains("Text_getBuff: X2", GameHost.Screen());
            // Four more hits take it to level 6.
            for (int i = 0; i < 4; i++) Enter("ball5", "AddScore");
            // level 6 has no colour of its own, takes the highest one's and scores at most 5 (the colour levels)
            Assert.Equal(new Color(1, 0.3f, 0.3f), Look("ball5").color);
            Enter("ball5", "CalculateScore");
            Player.Step();
            // 1 + 5 = 6.
            Assert.Equal("6", Score());
            string sdk = Output(() => Enter("ball5", "CalculateScore"));
            // A second score, 6 + 5 = 11, passes level_0's range: one call finishes it and starts
            // level_1.
            Assert.Contains("SDK: finishLevel(level_0)", sdk);
            Assert.Contains("SDK: startLevel(level_1)", sdk);
            // a dead ball is no ball of the round any more
            Enter("ball6", "Dead");
            Enter("ball6", "CalculateScore");
            Player.Step();
            // 11 is the earlier total: the dead ball6 adds nothing.
            Assert.Equal("11", Score());

            PowerUp("AddGold");
            // the removed AddScore pickup's colour cycle has stopped
            Color left = pickup.color;
            Player.Run(1);
            Assert.Equal(left, pickup.color);
            Enter("ball7", "AddGold");
            Player.Step();
            Assert.Equal("1", TestGame.Text("money_count").text);
            // One gold is shown and saved.
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerGold"));
            Assert.NotNull(Go("Img_addGold"));
        }
    }

    [Fact]
    public void ADoubledBallScoresDoubleAndSplitsOnItsNextSizeBuff() {
        // only BiggerSize and ExtraBall come up (weights in row order AddScore, BiggerSize, AddGold, ExtraBall)
        int[] weights = { 0, 50, 0, 50 };
        int n = 0;
        // Each Probability value in the buff sheet is replaced, in row order, by the next weight.
        using (TestGame game = Play(true, g => Sheet(g, "buff", t => Regex.Replace(t, "Probability\":\\d+", m => "Probability\":" + weights[n++])))) {
            PowerUp("BiggerSize");
            float z = Go("BiggerSize").transform.rotation.eulerAngles.z;
            Player.Run(0.5f);
            // The BiggerSize pickup turns 45° in 0.5 s.
            Assert.Equal(z + 45, Go("BiggerSize").transform.rotation.eulerAngles.z, 1);
            Enter("ball0", "BiggerSize");
            // One BiggerSize doubles ball0: size 0.45 against the 0.3 seen below, and it scores 2.
            Near(new Vector2(0.45f, 0.45f), Look("ball0").size);
            Enter("ball0", "CalculateScore");
            Player.Step();
            Assert.Equal("2", Score());
            // The pickup goes once hit.
            Assert.Null(Go("BiggerSize"));

            // an extra ball from a doubled ball is doubled too, at level 1, and makes no extra ball itself
            PowerUp("ExtraBall");
            float shown = Time.time;
            Enter("ball0", "ExtraBall");
            Player.Run(0.3f);
            // The new ball appears as BallBase; renaming it lets later lookups of BallBase find
            // only newer balls.
            Go("BallBase").name = "extra";
            Near(new Vector2(0.45f, 0.45f), Look("extra").size);
            Assert.Equal(Color.white, Look("extra").color);
            Enter("extra", "ExtraBall");
            Player.Run(0.3f);
            Assert.Null(Go("BallBase"));
            // it keeps its own time: the timer of the BiggerSize the hit removed does nothing
            Assert.True(GameHost.RunUntil(() => Go("ExtraBall") == null, 9));
            // The ExtraBall pickup still goes 5 to 8 s after it appeared.
            Assert.InRange(Time.time - shown, 5, 8.05);

            PowerUp("BiggerSize");
            Enter("ball0", "BiggerSize");
            Player.Run(0.3f);
            // A second BiggerSize on the doubled ball0 splits it instead: ball0 returns to 0.3 and
            // new balls appear.
            Near(new Vector2(0.3f, 0.3f), Look("ball0").size);
            foreach (double angle in new[] { -15, 15 }) {
                // The two new balls leave at speed 4 at -15° and 15°, (3.864, -1.035) and (3.864,
                // 1.035); each is renamed after its check so the next lookup finds the other.
                Near(new Vector2((float)(4 * Math.Cos(angle * Math.PI / 180)), (float)(4 * Math.Sin(angle * Math.PI / 180))), Body("BallBase").velocity);
                Go("BallBase").name = "split";
            }
        }
    }

    [Fact]
    public void APowerUpCountsDownAndPulsesWhenHit() {
        using (TestGame game = Play()) {
            float since = Time.time;
            for (int i = 0; i < 2; i++) {
                string up = null;
                // Waits up to 11 s for any power-up, noting which one.
                Assert.True(GameHost.RunUntil(() => (up = PowerUps.FirstOrDefault(u => Go(u) != null)) != null, 11));
                // Each appears 3 to 10 s after the round's start or the previous one's end, within
                // a fixed box.
                Assert.InRange(Time.time - since, 3, 10.05);
                Assert.InRange(At(up).x, 1.36f, 1.81f);
                Assert.InRange(At(up).y, -0.43f, 1.1f);
                // AddGold has the red countdown, the others the green one.
                string prop = up == "AddGold" ? "RedCountDownProp" : "GreenCountDownProp";
                Player.Run(1);
                // After 1 s the ring still holds 0.6 to 0.95 of its fill.
                Assert.InRange(Go(prop).transform.Find("CountDownContent").GetComponent<Image>().fillAmount, 0.6f, 0.95f);
                Enter("ball" + i, up);
                Player.Run(0.2f);
                // 0.2 s after the hit both the pickup and its countdown pulse above 1.15, and
                // CountDownMask exists.
                Assert.True(Go(up).transform.localScale.x > 1.15f && Go(prop).transform.localScale.x > 1.15f && Go("CountDownMask"));
                Player.Run(0.25f);
                Assert.True(Go(prop).transform.localScale.x == 1 && !Go("CountDownMask"));
                // It appeared 1 + 0.2 + 0.25 = 1.45 s before now.
                float shown = Time.time - 1.45f;
                Assert.True(GameHost.RunUntil(() => Go(up) == null, 8));
                // It lives 5 to 8 s, and its countdown goes with it.
                Assert.InRange(Time.time - shown, 5, 8.05);
                Assert.Null(Go(prop));
                since = Time.time;
            }
        }
    }

    [Fact]
    public void TheNextRuleIsUsedOnceTheScorePassesItsRange() {
        using (TestGame game = Play(true, g => {
            // The first rule's range shrinks to 0~9 and a second rule keyed 10002, for scores from
            // 10, is appended.
            Sheet(g, "ballshoot", t => t.Replace("0~999999", "0~9").Replace("]}}]}",
                ",{\"key\":10002,\"curScore\":\"10~999999\",\"shootRule\":\"1~40$2~30$3~15$4~10$5~5\",\"shootInteval\":\"800~1500\"}]}}]}"));
            // rule 1 shoots at speed 4 only, rule 2 at speed 6 only
            Sheet(g, "shootangle", t => {
                // The text from the first row's opening brace through the brace that closes the
                // last row, before }]}}]}.
                string row = t.Substring(t.IndexOf("{\"key\""), t.IndexOf("}]}}]}") + 1 - t.IndexOf("{\"key\""));
                // The edited row replaces itself and a copy keyed 10002 follows it.
                return t.Replace(row, row.Replace("5~40$6", "4~40$4") + "," + row.Replace("10001", "10002").Replace("4~30$5~40", "6~30$6~40"));
            });
        })) {
            for (int i = 0; i < 12; i++) Enter("ball" + i, "WaitForEnterChannel");
            Assert.True(GameHost.RunUntil(() => Body("ball0").simulated, 6));
            // Score 0 uses the first rule: speed 4.
            Assert.Equal(4, Speed("ball0"));
            // Ten scores bring the score to 10, out of 0~9, so later shots use rule 10002's speed
            // 6.
            for (int i = 20; i < 30; i++) Enter("ball" + i, "CalculateScore");
            Assert.True(GameHost.RunUntil(() => Enumerable.Range(1, 11).Any(i => Speed("ball" + i) == 6), 6));
        }
    }

    [Fact]
    public void TheBoardFollowsThePointerWithinItsLimitsAndBallsBounceOffIt() {
        using (TestGame game = Play(false)) {
            // Each drag moves the pointer, runs 1 s and reads the board's x.
            Func<string, float> drag = move => { Command(move); Player.Run(1); return At("BoardBase").x; };
            Command("move 360 100");
            Command("down TouchBG");
            Assert.Equal(0.70, drag("move 430 100"), 2); // 70 of 720 pixels across a view 7.2 wide
            Assert.Equal(2 - 0.6f, drag("move 720 100"), 3); // the board's half width stays within -3.6 .. 2
            Assert.Equal(-3.6f + 0.6f, drag("move 0 100"), 3);
            Command("up TouchBG");
            // Released, the board no longer follows the pointer.
            Assert.Equal(-3.6f + 0.6f, drag("move 360 100"), 3);

            PowerUp("AddScore");
            Enter("ball0", "AddScore");
            Player.Run(1.05f); // the AddScore hit effect is gone
            // Hits the board at (0.5, -2.1) with ball0 at level 2 after its AddScore; the bounce
            // sets (2, 0).
            Command("collide ball0 BoardBase 0.5 -2.1");
            Assert.Equal(new Vector2(2, 0), Body("ball0").velocity);
            // The hit effect shows 0.2 above the contact point, in the ball's level colour.
            Near(new Vector2(0.5f, -1.9f), At("EffectBase"));
            Assert.Equal(new Color(0.3f, 0.8f, 1), Go("EffectBase").GetComponentInChildren<ParticleSystem>().main.startColor);
            Player.Run(1.05f);
            // The effect is gone 1.05 s later.
            Assert.Null(Go("EffectBase"));
        }
    }
}
