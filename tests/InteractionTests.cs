/*
 * Covers what Use does next to room objects. Each test runs StartRunOnFloor to build the run and
 * advance floors, then puts the player on a target with Touch and reads the prompt from player 0's
 * HUD info. It then presses Use and checks inventory, gold, life tokens or position. The tests use
 * the start room's dagger and potion on floor 0, and a shop, upgrade station, medal and key door
 * on floor 1. StartRunOnFloor must run before Touch, since it fills player and slot.
 */
using System.Linq;
using DDDUI;
using Rewired;
using UnityEngine;
using Xunit;

// Touching what the rooms hold and pressing Use: pick-ups, the shop, the upgrade station, medals, doors and gold.
public class InteractionTests : GameTest
{
    PlayerControl player;
    ItemSlot slot;

    void StartRunOnFloor(int floor)
    {
        player = StartRun().GetComponent<PlayerControl>();
        slot = player.GetComponent<ItemSlot>();
        // Each ToNextFloor gets two frames to build the new floor.
        for (int i = 0; i < floor; i++)
        {
            FloorManager.instance.ToNextFloor();
            Engine.Step(2);
        }
    }

    static T Find<T>(System.Func<T, bool> which = null) where T : Component
    {
        // LINQ First throws when nothing matches, so a missing object fails the test right here.
        return Object.FindObjectsOfType<T>().First(which ?? (_ => true));
    }

    static DroppedItem Item(string key) { return Find<DroppedItem>(d => d.key == key); }

    // Stands the player on the object and returns the prompt shown over it, or null when none shows.
    string Touch(Component target)
    {
        // Two frames let the triggers register the new position.
        player.transform.position = target.transform.position;
        Engine.Step(2);
        var info = InGameHUD.instance.infos[0];
        // Returns null when the info is hidden, meaning no prompt.
        return info.gameObject.activeSelf ? info.text.text : null;
    }

    void Use()
    {
        InputFeed.Press(0, "Use");
        Engine.Step(2);
    }

    int gold
    {
        get { return PlayerStatus.instance.playerGolds[0]; }
        set { PlayerStatus.instance.playerGolds[0] = value; }
    }

    [Fact]
    public void TheStartRoomsWeaponAndPotionArePickedUpAndGoldNearThePlayerIsCounted()
    {
        StartRunOnFloor(0);
        var dagger = Item("dagger");
        Assert.Contains("Take Daggers", Touch(dagger));
        // The prompt is drawn at the dagger's canvas position.
        Assert.Equal(Camera.main.GetCanvasPosition(dagger.transform.position), ((RectTransform)InGameHUD.instance.infos[0].transform).anchoredPosition);
        Use();
        Assert.True(dagger == null);
        Assert.Equal(new[] { "sword", "dagger" }, slot.inventory.Items.Select(i => i.key));

        Assert.Contains("Take Potion", Touch(Item("potion")));
        Use();
        Assert.Equal(1, slot.inventory.potionCount);

        // Three gold dropped at the player are collected within 40 frames: 50 + 3 = 53, and
        // goldGathered counts the 3.
        EffectSpawner.instance.SetGolds(player.transform.position, 3);
        Engine.Step(40);
        Assert.Equal(53, gold);
        Assert.Equal(3, PlayerStatus.instance.progress.goldGathered);

        Assert.Contains("Go down the stairs", Touch(Find<ToNextFloorTrigger>()));
    }

    [Fact]
    public void AFullInventoryDropsTheFormerWeaponAnAccessoryReplacesTheFormerOneAndPotionsStopAtThree()
    {
        StartRunOnFloor(0);
        Touch(Item("dagger"));
        Use();
        // With both weapon slots full, taking Hammer +1 replaces the held sword, which drops where
        // the hammer was: (5,5).
        var hammer = ItemSpawner.instance.GetItem("hammer", 1);
        hammer.transform.position = new Vector3(5, 5, 0);
        Assert.Contains("Take Hammer +1", Touch(hammer.GetComponent<DroppedItem>()));
        Use();
        Engine.Step(2);
        Assert.Equal(new[] { "hammer", "dagger" }, slot.inventory.Items.Select(i => i.key));
        Assert.Equal("hammer", slot.rightHand.GetChild(0).name);
        Assert.Equal(new Vector2(5, 5), (Vector2)Item("sword").transform.position);

        var stats = player.GetComponent<Stats>();
        float damage = stats.currentStats.damage;
        var belt = ItemSpawner.instance.GetItem("belt");
        Assert.Contains("Take Belt - More damage", Touch(belt.GetComponent<DroppedItem>()));
        Use();
        Assert.Equal("belt", slot.inventory.currentAccessory.key);
        Assert.True(stats.currentStats.damage > damage);
        Assert.Equal(Color.white, InGameHUD.instance.huds[0].accessory.color);
        // A second accessory replaces the belt, which drops at the headband's place, (-5,5).
        var headband = ItemSpawner.instance.GetItem("headband");
        headband.transform.position = new Vector3(-5, 5, 0);
        Touch(headband.GetComponent<DroppedItem>());
        Use();
        Assert.Equal("headband", slot.inventory.currentAccessory.key);
        Assert.Equal(new Vector2(-5, 5), (Vector2)Item("belt").transform.position);

        // At three potions the pickup is refused.
        slot.inventory.potionCount = 3;
        var potion = Item("potion");
        Assert.Contains("You cannot carry more Potion", Touch(potion));
        Use();   // nothing to take, so Use drinks one instead
        Assert.True(potion != null);
        Engine.Step(30);
        Assert.Equal(2, slot.inventory.potionCount);
    }

    [Fact]
    public void TheShopSellsOnlyForEnoughGoldAndTheStationUpgradesOnlyWhenFloorAndGoldAllow()
    {
        StartRunOnFloor(1);
        var hammer = Item("hammer");
        // At 49 gold the 50-gold price is refused, and the hammer stays.
        gold = 49;
        Assert.Contains("Hammer +1: 50 gold (not enough gold)", Touch(hammer));
        Use();
        Assert.True(hammer != null);
        gold = 100;
        Assert.Contains("Buy Hammer +1 for 50 gold", Touch(hammer));
        Use();
        // 100 - 50 leaves 50.
        Assert.Equal(50, gold);
        Assert.Equal(new[] { "sword", "hammer" }, slot.inventory.Items.Select(i => i.key));

        Assert.Contains("Buy Belt for 40 gold - More damage", Touch(Item("belt")));
        slot.inventory.potionCount = 3;
        Assert.Contains("Potion: you cannot carry more", Touch(Item("potion")));

        var station = Find<WeaponUpgrade>();
        // 29 gold is below the 30-gold upgrade, so the level stays 0.
        gold = 29;
        Assert.Contains("Upgrade Sword: 30 gold (not enough gold)", Touch(station));
        Use();
        Assert.Equal(0, slot.inventory.currentWeapon.weaponLevel);
        gold = 50;
        Assert.Contains("Upgrade Sword for 30 gold", Touch(station));
        Use();
        // 50 - 30 leaves 20. Sword +1 takes its damage from the sword1 row, and the station plays
        // Activate.
        Assert.Equal(20, gold);
        Assert.Equal(MonsterDB.dictionary["sword1"].damage, slot.inventory.currentWeapon.stat.damage);
        Assert.True(station.GetComponent<Animator>().GetBool("Activate"));
        // The station allows one upgrade per floor, and a +1 hammer cannot go further.
        Assert.Contains("Sword +1 cannot be upgraded more on this floor", Touch(station));

        InputFeed.Press(0, "NextItem");
        Engine.Step(2);
        Assert.Contains("Hammer +1 cannot be upgraded further", Touch(station));
    }

    [Fact]
    public void AMedalCostsALifeTokenAndSavesItsSkillToTheProfile()
    {
        StartRunOnFloor(1);
        var medal = Find<Medal>();
        // No life tokens yet, so Use leaves the medal.
        Assert.Contains("Vitality: no life left to pay", Touch(medal));
        Use();
        Assert.True(medal != null);

        // Adding exactly the karma to the next token gives one token.
        KarmaManager.instance.AddKarma(KarmaManager.GetKarmaToNextToken());
        Assert.Contains("Take Vitality for one life - More health.", Touch(medal));
        // A copy is made before Use, away from the player, so a second medal of the same skill is
        // still on the floor.
        var another = Object.Instantiate(medal.gameObject, Vector3.one * 20, Quaternion.identity);
        Use();
        Engine.Step(60);
        Assert.True(medal == null);
        Assert.Equal(0, KarmaManager.lifeToken);
        // Taking the medal spends the token, saves hp1 in the Profiles preference and raises max
        // HP to 110.
        Assert.Contains("hp1", PlayerPrefs.GetString("Profiles"));
        Assert.Equal(110, player.GetComponent<Stats>().currentStats.maxHP, 3);
        Assert.Equal("1", InGameHUD.instance.huds[0].medal.text);
        KarmaManager.instance.AddKarma(KarmaManager.GetKarmaToNextToken());
        // The copy is refused because the skill is already owned, and the new token stays unspent.
        Assert.Contains("You already have Vitality", Touch(another.GetComponent<Medal>()));
        Use();
        Assert.Equal(1, KarmaManager.lifeToken);
    }

    [Fact]
    public void TheKeyDoorOpensOnlyWithTheKeyAndADoorMovesThePlayerThrough()
    {
        StartRunOnFloor(1);
        var keyDoor = Find<KeyDoorOpenEvent>();
        var locked = keyDoor.GetComponentInChildren<UnlockDoorTrigger>();
        // Without a key the door stays locked and its trigger unset.
        Assert.Equal("The door is locked. Find a key.", Touch(locked));
        Use();
        Assert.False(locked.triggered);

        Touch(Item("key"));
        Use();
        // The key is picked up and switched into the right hand before Use.
        InputFeed.Press(0, "NextItem");
        Engine.Step(30);
        Assert.Equal("key", slot.rightHand.GetChild(0).name);
        Assert.Contains("Open the door with the key", Touch(locked));
        // Using the key removes it. After 200 frames the sword is back with sword0 damage and the
        // key door is deactivated.
        Use();
        Assert.DoesNotContain(slot.inventory.Items, i => i.key == "key");
        Engine.Step(200);
        Assert.Equal("sword", slot.rightHand.GetChild(0).name);
        Assert.Equal(MonsterDB.dictionary["sword0"].damage, player.GetComponent<Stats>().currentStats.damage);
        Assert.False(keyDoor.gameObject.activeSelf);

        // Use on a door moves the player inside the bounds of the door it leads to.
        var door = Find<DoorFrom>();
        Assert.Contains("Go through the door", Touch(door));
        Use();
        var to = door.GetComponentInParent<LockedDoor>().doorTo.bounds;
        var at = player.transform.position;
        Assert.InRange(at.x, to.min.x, to.max.x);
        Assert.InRange(at.y, to.min.y, to.max.y);
    }
}
