using System;
using System.Linq;
using DDDUI;
using Rewired;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Fighting in the game scene as the host builds it: the player's attack against a monster, the
// monsters' aim and shots, guards; then the rules these rest on.
public class CombatTests : GameTest
{
    static Stats StartRun()
    {
        GameScene.Build();
        Engine.Step(63);
        return PlayerStatus.instance.playerStats[0];
    }

    static Stats Spawn(string name, Vector3 at)
    {
        var go = Object.Instantiate(Resources.Load<GameObject>(name), at, Quaternion.identity);
        Engine.Step();
        return go.GetComponent<Stats>();
    }

    static void StepUntil(Func<bool> done)
    {
        for (int i = 0; i < 120 && !done(); i++)
            Engine.Step();
        Assert.True(done());
    }

    // The player turns to the target with the stick, lets go and slashes.
    static void Slash(Stats girl, Stats target)
    {
        var to = ((Vector2)(target.transform.position - girl.transform.position)).normalized;
        InputFeed.SetAxis(0, "Horizontal", to.x);
        InputFeed.SetAxis(0, "Vertical", to.y);
        Engine.Step(2);
        InputFeed.SetAxis(0, "Horizontal", 0);
        InputFeed.SetAxis(0, "Vertical", 0);
        InputFeed.Press(0, "Attack");
    }

    static int Active<T>() where T : Component => Object.FindObjectsOfType<T>().Count(c => c.gameObject.activeInHierarchy);

    [Fact]
    public void J10_ThePlayersSlashHurtsKnocksDownAndKillsASkeletonThatLeavesGoldKarmaAndTheKill()
    {
        var girl = StartRun();
        var skeleton = Spawn("skeleton", girl.transform.position + Vector3.up * 1.5f);
        var body = skeleton.GetComponent<Rigidbody2D>();

        // sword0 20 - defense 2 = 18 a slash; the skeleton has 60 HP and maxStun 30.
        Slash(girl, skeleton);
        StepUntil(() => skeleton.currentHP < 60f);
        Assert.Equal(42f, skeleton.currentHP);
        Assert.Equal(0f, skeleton.GetComponent<Actor>().anim.speed);
        Assert.Equal(0f, girl.GetComponent<Actor>().anim.speed);
        Assert.Equal(3f, body.velocity.magnitude, 3);
        var bar = InGameHUD.usedHPBars[skeleton.transform];
        Engine.Step();
        Assert.Equal(0.7f, bar.bar.localScale.x, 3);
        Assert.Equal(Camera.main.GetCanvasPosition(skeleton.transform.position), ((RectTransform)bar.transform).anchoredPosition);

        for (int hits = 2; hits <= 3; hits++)
        {
            Engine.Step(30);
            Slash(girl, skeleton);
            StepUntil(() => skeleton.currentHP < 60f - 18f * hits + 1);
        }
        Assert.Equal(0f, skeleton.currentStun);
        Engine.Step(2);
        Assert.False(skeleton.GetComponent<Actor>().anim.GetBool("walking"));

        Engine.Step(30);
        Slash(girl, skeleton);
        StepUntil(() => skeleton.dead);
        Assert.Equal(5, Active<Gold>());
        Assert.Equal(1f, KarmaManager.instance.karmaGathered);
        Assert.Equal(1, PlayerStatus.instance.progress.killCount["sword"]);
    }
}
