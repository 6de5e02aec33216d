using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game booted through the host's own boot code, with its saved data (and, when a test changes
// it, its pack) in folders of its own.
public sealed class TestGame : IDisposable {

    public readonly string Data = NewFolder();
    public string Pack = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

    public TestGame() {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Data);
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", null);
        Player.Reset();
    }

    static string NewFolder() {
        string path = Path.Combine(Path.GetTempPath(), "cball-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    // A copy of the pack that the test may change.
    public string CopyPack() {
        string copy = NewFolder();
        foreach (string file in Directory.GetFiles(Pack, "*", SearchOption.AllDirectories)) {
            string to = Path.Combine(copy, Path.GetRelativePath(Pack, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", copy);
        return Pack = copy;
    }

    public void Boot() {
        GameHost.Boot();
        Assert.True(GameHost.RunUntil(GameHost.MainMenuShown, 60), "the main menu did not open");
    }

    public static Text Text(string node) {
        return GameObject.Find(node).GetComponent<Text>();
    }

    public static void Click(string node) {
        GameHost.Command("click " + node, s => Assert.Fail(s));
    }

    public void Dispose() {
        MagicSdkAgent.HasVideo = MagicSdkAgent.CheckCtrl = null;
        MagicSdkAgent.OnlineParams = null;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", null);
    }
}
