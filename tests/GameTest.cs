using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine with a seeded Random, its own save folder, no profiles and no
// achievements or stats, and fails when the game logged an exception (the engine logs exceptions from
// messages and carries on).
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Engine.Clear();
        UnityEngine.Random.InitState(1);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        ProfileManager.profiles.Clear();
        Steamworks.SteamUserStats.ResetAllStats(true);
        Console.SetOut(log);
    }

    protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    // A scene loaded as the host loads it, with its scenes registered, then run for some frames.
    protected static void Load(int index, int frames)
    {
        SceneManager.Register(0, "Title", TitleScene.Build);
        SceneManager.Register(1, "Game", GameScene.Build);
        SceneManager.Register(2, "Ending", EndingScene.Build);
        SceneManager.LoadScene(index);
        Engine.Step(frames);
    }

    // The game scene as the host builds it, past the player's invincible first second.
    protected static Stats StartRun()
    {
        GameScene.Build();
        Engine.Step(63);
        return PlayerStatus.instance.playerStats[0];
    }

    public virtual void Dispose()
    {
        Engine.Clear();
        Console.SetOut(console);
        Assert.False(log.ToString().Contains("Exception:"), log.ToString());
    }
}
