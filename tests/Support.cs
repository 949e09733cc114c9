using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts with an empty world and its own data folder, as a fresh
/// install of the game would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float Frame = 1f / 30f;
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

    /// <summary>Runs frames for the given seconds of game time.</summary>
    protected static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame)
        {
            Engine.Tick(Frame);
        }
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dataDir, true);
    }
}
