using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game booted through the host's own boot code, with its saved data (and, when a test changes
// it, its pack) in folders of its own.
public sealed class TestGame : IDisposable {

    readonly string _root = Path.Combine(Path.GetTempPath(), "cball-test-" + Guid.NewGuid().ToString("N"));
    public readonly string Data;
    public string Pack = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

    public TestGame() {
        Data = Path.Combine(_root, "data");
        Directory.CreateDirectory(Data);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Data);
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", null);
        Player.Reset();
    }

    // A copy of the pack that the test may change.
    public string CopyPack() {
        string copy = Path.Combine(_root, "pack" + Directory.GetDirectories(_root).Length);
        CopyFolder(Pack, copy);
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", copy);
        return Pack = copy;
    }

    public static void CopyFolder(string from, string to) {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
            string copy = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
    }

    public void Boot() {
        GameHost.Boot();
        Assert.True(GameHost.RunUntil(GameHost.MainMenuShown, 60), "the main menu did not open");
    }

    // Boots (with the pack changed first, if asked), presses Play and, if begin, the first press on TouchBG.
    public static TestGame Play(bool begin = true, Action<TestGame> pack = null) {
        FenvaNix.MyDefine.IsFirstDrag = true; // a static the previous test's round left false; a new process starts with true
        TestGame game = new TestGame();
        if (pack != null) {
            game.CopyPack();
            pack(game);
        }
        game.Boot();
        Command("click Button_Play");
        Player.Run(1.5f);
        if (begin) Command("down TouchBG");
        return game;
    }

    public static readonly string[] PowerUps = { "AddScore", "AddGold", "BiggerSize", "ExtraBall" };

    public static GameObject Go(string name) {
        return GameObject.Find(name);
    }

    public static void Command(string line) {
        GameHost.Command(line, s => Assert.Fail(s));
    }

    // What the game (the ad SDK stand-in, OpenURL) printed meanwhile.
    public static string Output(Action action) {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { action(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    // What the game logged as warnings and errors meanwhile.
    public static string Errors(Action action) {
        TextWriter old = Console.Error;
        StringWriter w = new StringWriter();
        Console.SetError(w);
        try { action(); } finally { Console.SetError(old); }
        return w.ToString();
    }

    public static Text Text(string node) {
        return GameObject.Find(node).GetComponent<Text>();
    }

    public static void Click(string node) {
        Command("click " + node);
    }

    public void Dispose() {
        Player.Reset();
        MagicSdkAgent.HasVideo = MagicSdkAgent.CheckCtrl = null;
        MagicSdkAgent.OnlineParams = null;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", null);
        Directory.Delete(_root, true);
    }
}
