using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine with a seeded Random and its own save folder, and fails
// when the game logged an exception (the engine logs exceptions from messages and carries on).
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Engine.Clear();
        UnityEngine.Random.InitState(1);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Console.SetOut(log);
    }

    protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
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
