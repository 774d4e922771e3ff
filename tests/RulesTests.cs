using DDDControl;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: room events wait for all their triggers, karma buys life tokens,
// Stats applies the damage formula, guards and deaths.
public class RulesTests : GameTest
{
    [Fact]
    public void EventFiresOnceAllItsTriggersAreTriggeredAndNotWhilePaused()
    {
        var first = Make<TriggerObject>();
        var second = Make<TriggerObject>();
        var target = Make<TriggerObject>();
        var ev = Make<TriggerOtherEvent>();
        ev.triggers.Add(first);
        ev.triggers.Add(second);
        ev.otherTrigger = target;

        first.triggered = true;
        Engine.Step(2);
        Assert.False(target.triggered);

        second.triggered = true;
        Pause.isGamePaused = true;
        Engine.Step(2);
        Assert.False(target.triggered);

        Pause.isGamePaused = false;
        Engine.Step();
        Assert.True(target.triggered);
        Assert.True(ev.alreadyHappened);

        ev.Reset();
        Assert.False(ev.alreadyHappened);
        Assert.False(first.triggered);
    }

    [Fact]
    public void KarmaGivesALifeTokenAtTheThresholdForThePlayerCount()
    {
        Make<PlayerManager>().CreatePlayerWithLastInput();
        KarmaManager.Initialize();

        KarmaManager.instance.AddKarma(199f);
        Assert.Equal(0, KarmaManager.lifeToken);
        KarmaManager.instance.AddKarma(1f);
        Assert.Equal(1, KarmaManager.lifeToken);
        Assert.Equal(300f, KarmaManager.GetKarmaToNextToken());

        KarmaManager.SpendLifeToken();
        Assert.Equal(0, KarmaManager.lifeToken);
    }

    Stats Monster(string name)
    {
        var stats = Make<Stats>(name);
        stats.monsterName = name;
        stats.useDefaultHPBar = false;
        stats.gameObject.AddComponent<Rigidbody2D>();
        stats.gameObject.AddComponent<Animator>();
        stats.gameObject.AddComponent<Actor>();
        return stats;
    }

    static AttackData Hit(float damage, Vector2 from, float fire = 0f)
    {
        return new AttackData { attackPosition = from, damage = damage, fireDamage = fire, damageMultiplier = 1f, elementalMultiplier = 2f, shakeTime = 0.2f, stun = 1f };
    }

    [Fact]
    public void ApplyDamageTakesDefenseAndResistancesBlocksAGuardInFrontAndKillsUnderOneHP()
    {
        Make<PlayerManager>().CreatePlayerWithLastInput();
        Make<EffectSpawner>().reservedGold = 0;
        var status = Make<PlayerStatus>();
        status.gameObject.AddComponent<GameProgress>();
        status.startingWeapons = new[] { "sword" };
        Make<DDDUI.InGameHUD>().huds = new DDDUI.PlayerHUD[0];
        Make<Camera>("Main Camera").gameObject.tag = "MainCamera";
        var lich = Monster("lich");     // defense 5, fireRes 0, iceRes 0.5
        Engine.Step();

        // (30 - 5) * 1 + (1 - 0) * 10 * 2 = 45
        Assert.Equal(AttackListener.AttackResultType.Valid, lich.ApplyDamage(Hit(30f, new Vector2(0, 3), 10f)));
        Assert.Equal(455f, lich.currentHP);

        // Facing up (z = 0), a guarded hit from above is blocked and costs a third of the damage.
        lich.SetDefense(true);
        Engine.Step(30);
        Assert.Equal(AttackListener.AttackResultType.Blocked, lich.ApplyDamage(Hit(35f, new Vector2(0, 3))));
        Assert.Equal(455f - 30f * 0.33f, lich.currentHP, 3);

        // From behind the guard does not hold.
        Assert.Equal(AttackListener.AttackResultType.Valid, lich.ApplyDamage(Hit(35f, new Vector2(0, -3))));
        Assert.Equal(455f - 30f * 0.33f - 30f, lich.currentHP, 3);

        lich.SetDefense(false);
        lich.ApplyDamage(Hit(1000f, new Vector2(0, 3)));
        Assert.True(lich.dead);
        Assert.Equal(50, Object.FindObjectsOfType<Gold>().Length);
    }
}
