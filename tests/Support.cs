using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps one world in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts with an empty world and its own data folder, as a fresh
/// install of the game would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float Frame = Scenes.Frame;
    protected readonly string dataDir;
    /// <summary>What the game wrote to the error console (Debug.LogError, exceptions in messages).</summary>
    protected readonly StringWriter errors = new StringWriter();

    protected GameTest()
    {
        dataDir = Path.Combine(Path.GetTempPath(), "blocksmash-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("FIREBASE_DATABASE_FILE", null);
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", null);
        Application.persistentDataPath = dataDir;
        Engine.Reset();
        IronSource.Reset();
        Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
        Console.SetError(errors);
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>The analytics events of that name recorded so far.</summary>
    protected static AnalyticsWrapper.AnalyticsEvent[] Events(string name) =>
        Find<AnalyticsWrapper>().events.Where(e => e.name == name).ToArray();

    /// <summary>
    /// A player's saved progress (the given levels open), then the game starts through the start's
    /// own scenes, with remote config published (empty), so the fetch succeeds.
    /// </summary>
    protected void Boot(params int[] unlocked)
    {
        foreach (int n in unlocked) PlayerPrefs.SetInt("Level " + n + "_unlocked", 1);
        PlayerPrefs.Save();
        string config = Path.Combine(dataDir, "remote.json");
        if (!File.Exists(config)) File.WriteAllText(config, "{}");
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", config);
        Scenes.Boot();
    }

    /// <summary>The game closed and started again: the world and the in-memory prefs are gone.</summary>
    protected void Restart(params int[] unlocked)
    {
        Engine.Reset();
        Boot(unlocked);
    }

    /// <summary>Plays level n from the main menu until its first wave is under way.</summary>
    protected static LevelFlow PlayLevel(int n)
    {
        Assert.True(Scenes.WaitFor(() => Scenes.Play(n), 1), "play " + n + " in " + SceneManager.CurrentScene);
        Assert.True(Scenes.WaitFor(() => Find<LevelFlow>()?.State == "Wave", 5), "state " + Find<LevelFlow>()?.State);
        return Find<LevelFlow>();
    }

    /// <summary>The lowest block the detector holds, the one to hit.</summary>
    protected static Block Lowest() => Find<BlockDetector>().detectedBlocks.FirstOrDefault(b => b != null);

    /// <summary>Smashes each block gap seconds after it reaches the detector, until the level is won.</summary>
    protected static void Smash(LevelFlow flow, float gap)
    {
        Block seen = null;
        float since = 0f;
        for (float t = 0f; t < 60f && flow.State != "Success"; t += Frame)
        {
            var first = Lowest();
            if (first != seen) { seen = first; since = 0f; }
            else if (first != null && (since += Frame) >= gap) Scenes.Press(first.id);
            Engine.Tick(Frame);
        }
        Assert.Equal("Success", flow.State);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dataDir, true);
    }
}
