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

// The debug scene, the UI manager's calls and the standalone components, each as the game or a scene hosts it.
public class PartsTests {

    // A fixed-depth panel (the game's own panels all have dynamic depth).
    public class TopPanel : WPanel {
        /// <summary>
        /// The name and the depth 10 are passed to WPanel. The UI test later expects this panel to
        /// sit above the dynamic-depth panels.
        /// </summary>
        public TopPanel() : base("rate_panel", 10) { }
    }

    /// <summary>
    /// Compares the sum of the absolute component differences with 0.01, not each component. For
    /// example, an error of 0.004 on every axis adds up to 0.012 and fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) {
        Vector3 d = expected - actual;
        Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) < 0.01f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void GamingSceneGuiButtonsOpenAndCloseTheGamingPanel() {
        using (TestGame game = new TestGame()) {
            string config = Path.Combine(game.CopyPack(), "client_config.txt");
            // SHOW_GUI is turned on in the copied config before booting. Each Player.GuiButton
            // label then makes the matching GUILayout.Button return true once, in the next frame's
            // OnGUI.
            File.WriteAllText(config, File.ReadAllText(config).Replace("SHOW_GUI=false", "SHOW_GUI=true"));
            game.Boot();
            GamingPanel panel = WEntry.instance.GetLogic<GamingPanel>();
            Player.GuiButton("Open");
            Assert.True(GameHost.RunUntil(() => panel.isOpening, 1));
            Assert.True(GameHost.RunUntil(() => panel.isOpened, 2));
            Player.GuiButton("Close");
            // One frame is enough for Close to start the closing. The Direct variants are expected
            // to finish within that single frame.
            Player.Step();
            Assert.True(panel.isClosing);
            Assert.True(GameHost.RunUntil(() => panel.isClosed, 2));
            Player.GuiButton("DirectOpen");
            Player.Step();
            Assert.True(panel.isOpened && panel.gameobject.activeSelf);
            Player.GuiButton("DirectClose");
            Player.Step();
            Assert.True(panel.isClosed && !panel.gameobject.activeSelf);
        }
    }

    [Fact]
    public void UIManagerOpensClosesOrdersAndFocusesPanels() {
        using (TestGame game = new TestGame()) {
            game.Boot();
            WUIManager ui = WEntry.instance.GetManager<WUIManager>();
            // Opening a type that was never registered logs an error naming TopPanel.
            Assert.Contains("TopPanel,未注册", Errors(() => ui.OpenPanel(typeof(TopPanel))));
            // Registers TopPanel by invoking the non-public generic AddLogic on ui through
            // reflection. This only works because ui is a WLogicManager.
            typeof(WLogicManager).GetMethod("AddLogic", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(TopPanel)).Invoke(ui, null);

            List<string> calls = new List<string>();
            // The three callbacks may finish in any order, which is why they are sorted before
            // comparing. "pause True" shows the pause panel is already opened when its callback
            // runs.
            ui.OpenPanel<TopPanel>(true, p => calls.Add("top"));
            ui.OpenPanel(typeof(PausePanel), false, p => calls.Add("pause " + p.isOpened));
            ui.OpenPanel<ShopPanel>(true, p => calls.Add("shop"));
            Assert.True(ui.IsPanelWillOpened<PausePanel>());
            Assert.False(ui.IsPanelWillOpened<DeadPanel>());
            Assert.True(GameHost.RunUntil(() => calls.Count == 3, 3));
            Assert.Equal(new[] { "pause True", "shop", "top" }, calls.OrderBy(c => c));

            // dynamic panels in their list's order, the fixed-depth one above them
            Transform pause = ui.GetPanel<PausePanel>().gameobject.transform, shop = ui.GetPanel<ShopPanel>().gameobject.transform;
            Transform top = ui.GetPanel<TopPanel>().gameobject.transform;
            // The dynamic panels keep their opening order under the canvas, with pause before
            // shop. The fixed-depth panel comes last.
            Assert.Equal(new[] { pause, shop, top }, Order(pause, shop, top));
            Assert.True(ui.IsPanelOnTop<ShopPanel>(false));
            Assert.True(ui.IsPanelOnTop<TopPanel>());
            // Focusing moves pause after shop among the dynamic panels, while top stays last.
            ui.FocusPanel<PausePanel>();
            Assert.True(ui.IsPanelOnTop<PausePanel>(false));
            Assert.Equal(new[] { shop, pause, top }, Order(pause, shop, top));

            // close by type with a callback, then everything but the shop at once
            ui.ClosePanel(typeof(TopPanel), false, p => calls.Add("top closed"));
            Assert.True(GameHost.RunUntil(() => calls.Count == 4, 3));
            Assert.False(top.gameObject.activeSelf);
            Assert.True(ui.IsPanelOnTop<PausePanel>()); // no fixed-depth panel is open
            // With true, the listed shop stays open and pause is closed without waiting for a
            // frame. The call without the flag below closes the shop itself.
            ui.ClosePanel(new[] { typeof(ShopPanel) }, true);
            Assert.True(ui.GetPanel<PausePanel>().isClosed);
            Assert.True(ui.GetPanel<ShopPanel>().isOpened);
            ui.ClosePanel(new[] { typeof(ShopPanel) });
            Assert.True(ui.GetPanel<ShopPanel>().isClosed);

            ui.enableUI = false;
            Assert.False(WEntry.instance.transform.Find("UICamera").GetComponent<Camera>().enabled);
            ui.enableUI = true;

            Assert.False(ui.IsTouchOrMouseOnUI());
            Player.PointerDown(GameObject.Find("Button_Play"));
            Assert.True(ui.IsTouchOrMouseOnUI());
        }
    }

    // The given panels in their sibling order under the canvas.
    static List<Transform> Order(params Transform[] panels) {
        List<Transform> order = new List<Transform>();
        // Enumerating the parent yields its children in sibling order. Any given transform not
        // under panels[0]'s parent is left out.
        foreach (Transform t in panels[0].parent) if (Array.IndexOf(panels, t) >= 0) order.Add(t);
        return order;
    }

    [Fact]
    public void ChannelDoorQueuesEachBallOnceAndTheObstacleManagersUnsubscribe() {
        using (TestGame game = new TestGame()) {
            game.Boot();
            StandardGameScene scene = WEntry.instance.GetManager<SceneManager>().GetLogic<StandardGameScene>();
            // Each body gets a CircleCollider2D, because Player.Collide delivers nothing unless
            // both sides have a collider. The layers decide which bodies count as balls.
            GameObject door = Body("ChannelDoor", 0), ball1 = Body("Ball1", MyDefine.LayerTopAreaBall), ball2 = Body("Ball2", MyDefine.LayerMiddleAreaBall), board = Body("Board", MyDefine.LayerBoard);
            ChannelDoorMgr doorMgr = new ChannelDoorMgr(scene, door);
            // ball2 is sent twice and the board once. The queue must hold ball2 then ball1: the
            // repeat is not queued again and the board is ignored.
            foreach (GameObject g in new[] { ball2, board, ball1, ball2 }) Player.Collide(door, g, Vector2.zero, false);
            Assert.Equal(new[] { ball2, ball1 }, doorMgr.WaitForEnterChannelBallQueue.ToArray());
            doorMgr.DoDestroy();
            // After DoDestroy the count stays at 2, showing the door no longer handles collisions.
            Player.Collide(door, Body("Ball3", MyDefine.LayerTopAreaBall), Vector2.zero, false);
            Assert.Equal(2, doorMgr.WaitForEnterChannelBallQueue.Count);

            GameObject bottom = Body("Bottom", 0);
            SceneObstacleMgr obstacleMgr = new SceneObstacleMgr(scene, bottom);
            Collision2DDivertor divertor = bottom.GetComponent<Collision2DDivertor>();
            // Reads the private delegate field to see whether any handler is still subscribed. It
            // is null once SceneObstacleMgr.DoDestroy has removed them all.
            FieldInfo handlers = typeof(Collision2DDivertor).GetField("onCollisionEnter2D", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.NotNull(handlers.GetValue(divertor));
            Player.Collide(bottom, ball1, Vector2.zero, false);
            obstacleMgr.DoDestroy();
            Assert.Null(handlers.GetValue(divertor));
        }
    }

    static GameObject Body(string name, int layer) {
        GameObject g = new GameObject(name);
        g.layer = layer;
        g.AddComponent<CircleCollider2D>();
        return g;
    }

    [Fact]
    public void AddScoreTextFadesInRisesAndReturnsToThePool() {
        using (TestGame game = new TestGame()) {
            game.Boot();
            StandardGameScene scene = WEntry.instance.GetManager<SceneManager>().GetLogic<StandardGameScene>();
            Transform parent = WEntry.instance.GetManager<UIManager>().GetPanel<MainPanel>().gameobject.transform;
            TextAddScoreComponent score = new TextAddScoreComponent(parent, Vector2.zero, "+8", new Color(1, 0, 0), scene.WorldCamera, scene.UiMgr.canvas);
            Text text = score.gameObject.GetComponent<Text>();
            Vector3 start = score.gameObject.transform.localPosition;
            Assert.Equal("+8", text.text);
            score.ShowByFlow();
            // Player.Run(0.6f) steps 36 frames. At 0.6 s the text is part-faded in; at 1.3 s it is
            // opaque red and still active; at 1.6 s it has risen 150 local units and been pooled.
            Player.Run(0.6f);
            Assert.InRange(text.color.a, 0.1f, 0.99f);
            Player.Run(0.7f);
            Assert.True(text.color.a == 1 && text.color.r == 1 && score.gameObject.activeSelf);
            Player.Run(0.3f);
            Near(start + new Vector3(0, 150, 0), score.gameObject.transform.localPosition);
            // back in the pool: inactive, detached, its text cleared
            Assert.True(!score.gameObject.activeSelf && score.gameObject.transform.parent == null && text.text == "");

            Assert.NotNull(scene.GetCamera<CBallCamera>());
            // Asking by CBallCamera or by WCamera must return the same instance.
            Assert.Same(scene.GetCamera<CBallCamera>(), scene.GetCamera<WCamera>());
        }
    }

    [Fact]
    public void BoundsCoverTheRenderersAndButtonExtensionClicks() {
        // There is no TestGame here, so the reset clears any objects and time left over from
        // earlier tests.
        Player.Reset();
        GameObject root = new GameObject("Root");
        Sprite(root, new Vector3(0, 0, 0));
        Sprite(root, new Vector3(4, 0, 0));
        Sprite(root, new Vector3(-10, 0, 0)).SetActive(false);
        // Each 2×2 sprite adds 1 on every side. With all three, x spans -11..5, giving centre -3
        // and extent 8. With only active ones, x spans -1..5, giving centre 2 and extent 3, so the
        // inactive one at -10 is skipped.
        Bounds all = MyCommon.GetTransformBounds(root.transform), active = MyCommon.GetTransformBounds(root.transform, true);
        Near(new Vector3(-3, 0, 0), all.center);
        Near(new Vector3(8, 1, 0), all.extents);
        Near(new Vector3(2, 0, 0), active.center);
        Near(new Vector3(3, 1, 0), active.extents);

        ButtonExtension button = new GameObject("Button").AddComponent<ButtonExtension>();
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        // The first click reaches onClick through Player.Click's click handler. After interactable
        // is false, the second does not, so the count stays 1.
        Player.Click(button.gameObject);
        button.interactable = false;
        Player.Click(button.gameObject);
        Assert.Equal(1, clicks);
    }

    static GameObject Sprite(GameObject parent, Vector3 position) {
        GameObject g = new GameObject("Sprite");
        g.transform.SetParent(parent.transform);
        g.transform.position = position;
        g.AddComponent<SpriteRenderer>().size = new Vector2(2, 2);
        return g;
    }

    [Fact]
    public void SheetCellReadersFollowTheirComments() {
        // Expected results: a wrong piece count gives a zero vector, and a missing separator
        // throws. Colour parts are divided by 255, and a short colour falls back to white.
        // "1,,x,3," gives three ints, and "false" reads as true. Text that will not parse, and 300
        // for a byte, give 0.
        BallSheetData sheet = ScriptableObject.CreateInstance<BallSheetData>();
        Assert.Equal(new Vector2(1.5f, 2), sheet.GetVector2("1.5,2", ","));
        Assert.Equal(Vector2.zero, sheet.GetVector2("1,2,3", ","));
        Assert.Equal(new Vector3(1, 2, 3), sheet.GetVector3("1,2,3", ","));
        Assert.Equal(Vector3.zero, sheet.GetVector3("0", ","));
        Assert.Throws<NullReferenceException>(() => sheet.GetVector2("1,2"));
        Color c = sheet.GetColor("255,128,0", ",");
        Assert.Equal(new[] { 1f, 128f / 255, 0f, 1f }, new[] { c.r, c.g, c.b, c.a });
        Assert.Equal(Color.white, sheet.GetColor("1,2", ","));
        Assert.Equal(new List<int> { 1, 0, 3 }, sheet.GetIntList("1,,x,3,", ","));
        Assert.Equal(new List<string> { "a", "", "b" }, sheet.GetStringList("a,,b", ","));
        Assert.Equal(new[] { new List<byte> { 1, 2 }, new List<byte> { 3 } }, sheet.GetByteListList("1|2;3", ";", "|").ConvertAll(l => l.list));
        Assert.Equal(new[] { new List<int> { 1, 2 }, new List<int>(), new List<int> { 3 } }, sheet.GetIntListList("1|2;;3", ";", "|").ConvertAll(l => l.list));
        Assert.Equal(new[] { true, false, false }, new[] { sheet.GetBoolean("false"), sheet.GetBoolean("0"), sheet.GetBoolean("") });
        Assert.Equal(new[] { 0f, 0f, 0f }, new[] { sheet.GetInt32("abc"), sheet.GetFloat("x1"), sheet.GetByte("300") });
        Assert.Equal(new[] { false, false, true }, new[] { WRowData.isValidString("0"), WRowData.isValidString(""), WRowData.isValidString("a") });
    }

    [Fact]
    public void BasicsBouncesBothCubesForever() {
        Player.Reset();
        Basics basics = new GameObject("Basics").AddComponent<Basics>();
        basics.cubeA = new GameObject("CubeA").transform;
        basics.cubeB = new GameObject("CubeB").transform;
        basics.cubeB.position = new Vector3(1, 0, 0);
        // This first frame sends Start, so the timed checks below count from after it.
        Player.Step();
        Player.Run(1);
        Near(new Vector3(-2, 2, 0), basics.cubeA.position);
        Near(new Vector3(-1, 2, 0), basics.cubeB.position);
        Player.Run(1);
        Near(Vector3.zero, basics.cubeA.position);
        Near(new Vector3(1, 0, 0), basics.cubeB.position);
        // At 11 s the cubes are where they were at 1 s, and at 2 s they are back at their start,
        // so the bounce keeps repeating.
        Player.Run(9);
        Near(new Vector3(-2, 2, 0), basics.cubeA.position);
        Near(new Vector3(-1, 2, 0), basics.cubeB.position);
    }

    [Fact]
    public void SequencesMovesTurnsSquashesAndYoyosFourTimes() {
        Player.Reset();
        Sequences seq = new GameObject("Sequences").AddComponent<Sequences>();
        Transform t = seq.target = new GameObject("Target").transform;
        Player.Step();
        // After 1 s the target has moved to (3,2,0) and turned 135° about y. After 2 s it is at
        // (4,2,0) and squashed to y 0.2. It then yoyos between there and the origin, and by 9 s it
        // is back at rest with no turn and unit scale.
        Player.Run(1);
        Near(new Vector3(3, 2, 0), t.position);
        Near(new Vector3(0, 135, 0), t.rotation.eulerAngles);
        Near(Vector3.one, t.localScale);
        Player.Run(1);
        Near(new Vector3(4, 2, 0), t.position);
        Near(new Vector3(1, 0.2f, 1), t.localScale);
        Player.Run(2);
        Near(Vector3.zero, t.position);
        Player.Run(2);
        Near(new Vector3(4, 2, 0), t.position);
        Player.Run(3);
        Near(Vector3.zero, t.position);
        Near(Vector3.zero, t.rotation.eulerAngles);
        Near(Vector3.one, t.localScale);
    }

    [Fact]
    public void TestScriptsPrintsItsTwoLines() {
        Player.Reset();
        // TestGame.Output captures what is printed while the component is added and one frame
        // runs. Carriage returns are stripped so the check does not depend on the platform's line
        // ending.
        string printed = TestGame.Output(() => {
            new GameObject("TestScripts").AddComponent<TestScripts>();
            Player.Step();
        });
        Assert.Equal("gg7\nhh61\n", printed.Replace("\r", ""));
    }
}
