/*
 * Checks three game rules by building objects with Make or StartRun, stepping the engine and
 * asserting on state. A TriggerOtherEvent sets its target only after every listed trigger is set
 * and the game is not paused. Karma turns into life tokens at a threshold that depends on the
 * player count. An accessory taken off restores the max HP it changed.
 */
using DDDControl;
using UnityEngine;
using Xunit;

// The rules the other tests rest on: room events wait for all their triggers, karma buys life tokens,
// an accessory taken off takes its buff along.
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

        // Only one of the two triggers is set, so two steps must leave the target untouched.
        first.triggered = true;
        Engine.Step(2);
        Assert.False(target.triggered);

        second.triggered = true;
        // Both triggers are set, but while the game is paused the event still must not fire.
        Pause.isGamePaused = true;
        Engine.Step(2);
        Assert.False(target.triggered);

        Pause.isGamePaused = false;
        Engine.Step();
        Assert.True(target.triggered);
        Assert.True(ev.alreadyHappened);

        // Reset clears alreadyHappened and also the triggers the event listed, as the check on
        // first shows.
        ev.Reset();
        Assert.False(ev.alreadyHappened);
        Assert.False(first.triggered);
    }

    [Fact]
    public void KarmaGivesALifeTokenAtTheThresholdForThePlayerCount()
    {
        var players = Make<PlayerManager>();
        players.CreatePlayerWithLastInput();
        Rewired.InputFeed.Attach(1);
        Rewired.InputFeed.Press(1, "Select");
        Engine.Step();
        // The second device pressed Select and was stepped, so this call creates a second player
        // from its input.
        players.CreatePlayerWithLastInput();
        KarmaManager.Initialize();

        // Two players: 100 karma for the first token, then 1.3 times more.
        KarmaManager.instance.AddKarma(99f);
        Assert.Equal(0, KarmaManager.lifeToken);
        KarmaManager.instance.AddKarma(1f);
        Assert.Equal(1, KarmaManager.lifeToken);
        // After the first token at 100 karma, the next one costs 100 × 1.3 = 130, compared to
        // three decimal places.
        Assert.Equal(130f, KarmaManager.GetKarmaToNextToken(), 3);

        KarmaManager.SpendLifeToken();
        Assert.Equal(0, KarmaManager.lifeToken);
    }

    [Fact]
    public void AnAccessoryTakenOffTakesItsBuffAlong()
    {
        var girl = StartRun();
        float maxHP = girl.currentStats.maxHP;
        var slot = girl.GetComponent<ItemSlot>();
        slot.GetItem(ItemSpawner.instance.GetItem("headband").GetComponent<DroppedItem>());
        // The headband halves max HP, so 100 would become 50; multiplying by 0.5 keeps the exact
        // comparison valid.
        Assert.Equal(maxHP * 0.5f, girl.currentStats.maxHP);
        // Equipping null takes the accessory off.
        slot.EquipAccessory(null);
        Assert.Equal(maxHP, girl.currentStats.maxHP);
    }
}
