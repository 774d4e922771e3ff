/*
 * Exercises a full run in the built game scene. Tests start with StartRun or Load, move the player
 * with InputFeed and deal damage through Hit. They then read state back from the PlayerStatus,
 * FloorManager, KarmaManager and MusicManager singletons and from scene objects found by type.
 * Rooms and Spawn read the dungeon maker's current rooms and the spawner's positions, so they
 * always describe the floor built last. The dungeon tests check the layout: rooms do not overlap,
 * each joint has two facing doors, and a failed room selection leaves nothing behind.
 */
using System.Linq;
using DDDUI;
using RectangleNameSpace;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The game scene as the host builds it: the run's start, the player's controls, the floors and the
// result screen, the visual helpers, and the dungeon generation rules they rest on.
public class GameSceneTests : GameTest
{
    static RoomComponent[] Rooms() => FloorManager.instance.dungeonMaker.GetComponentsInChildren<RoomComponent>();

    static Vector3 Spawn(int i) => Object.FindObjectOfType<PlayerSpawner>().spawnPositions[i].position;

    /// <summary>
    /// The attack comes from one unit along the target's up axis with a multiplier of 1. Callers
    /// add the target's defense to the damage they mean to deal.
    /// </summary>
    static void Hit(Stats target, float damage)
    {
        target.ApplyDamage(new AttackData { attackPosition = target.transform.position + target.transform.up, damage = damage, damageMultiplier = 1 });
    }

    [Fact]
    public void TheRunStartsOnTheTutorialFloorWithThePlayerItsHudMusicAndCamera()
    {
        var girl = StartRun();

        Assert.NotNull(KarmaManager.instance);
        // The run starts with 50 gold and a three-room tutorial floor, and the player stands at
        // the first spawn point with the sword.
        Assert.Equal(50, PlayerStatus.instance.playerGolds[0]);
        Assert.Equal("tutorial", FloorManager.instance.currentFloorName);
        Assert.Equal(3, Rooms().Length);
        Assert.Equal(Spawn(0), girl.transform.position);
        Assert.Equal("0(Clone)", girl.GetComponentInChildren<BodyPlaceholder>().transform.GetChild(0).name);
        Assert.Equal("sword", girl.GetComponent<ItemSlot>().rightHand.GetChild(0).name);
        Assert.Equal(girl.currentStats.maxHP, girl.currentHP);

        var hud = Object.FindObjectOfType<PlayerHUD>();
        // Player 0's HUD shows the name TEMP, 50 gold, the colour red and a full HP bar.
        Assert.Equal("TEMP", hud.profileName.text);
        Assert.Equal("50", hud.gold.text);
        Assert.Equal(Color.red, hud.playerColor.color);
        Assert.Equal(1f, hud.HPBar.transform.localScale.x);
        var music = MusicManager.instance.GetComponent<AudioSource>();
        Assert.Equal("tutorial", music.clip.name);
        Assert.True(music.isPlaying);

        // After 90 frames the camera has followed to x within 5..7 while keeping z at -30.
        girl.transform.position = new Vector3(6, 0, 0);
        Engine.Step(90);
        Assert.InRange(Camera.main.transform.position.x, 5f, 7f);
        Assert.Equal(-30f, Camera.main.transform.position.z, 3);
    }

    [Fact]
    public void ThePlayerWalksRollsGuardsChargesSwapsWeaponsAndDrinksAPotion()
    {
        var girl = StartRun();
        var slot = girl.GetComponent<ItemSlot>();

        // From the start room's left side, so that the roll has room before the right wall.
        girl.transform.position = new Vector3(-1.2f, 0, 0);
        // Twelve frames of walking right, then two to stop. The player must end up facing 270
        // degrees about z.
        InputFeed.SetAxis(0, "Horizontal", 1);
        Engine.Step(12);
        InputFeed.SetAxis(0, "Horizontal", 0);
        Engine.Step(2);
        float walked = girl.transform.position.x + 1.2f;
        Assert.InRange(walked, 0.5f, 2f);
        Assert.Equal(270f, girl.transform.eulerAngles.z, 1);

        float x = girl.transform.position.x;
        // Holding Evade rolls further than the walk went and leaves the stamina at 80.
        InputFeed.Hold(0, "Evade");
        Engine.Step(40);
        Assert.True(girl.transform.position.x - x > walked, "the roll goes further than the walk");
        Assert.Equal(80f, girl.currentStamina, 0);
        // A hit meant to deal 30 during the roll takes only 1 to 10 HP.
        Hit(girl, girl.currentStats.defense + 30);
        Assert.InRange(girl.currentHP, girl.currentStats.maxHP - 10, girl.currentStats.maxHP - 1);
        InputFeed.Release(0, "Evade");
        Engine.Step(30);

        float stamina = girl.currentStamina;
        // Charging Smash for 30 frames must lower the stamina.
        InputFeed.Hold(0, "Smash");
        Engine.Step(30);
        Assert.True(girl.currentStamina < stamina, "charging drains stamina");
        InputFeed.Release(0, "Smash");
        Engine.Step(30);

        // Picking up the dagger and the potion leaves the sword in hand until NextItem.
        slot.GetItem(ItemSpawner.instance.GetItem("dagger", 0).GetComponent<DroppedItem>());
        slot.GetItem(ItemSpawner.instance.GetItem("potion").GetComponent<DroppedItem>());
        Engine.Step(30);
        Assert.Equal("sword", slot.inventory.currentWeapon.key);
        InputFeed.Press(0, "NextItem");
        Engine.Step(30);
        Assert.Equal("dagger", slot.inventory.currentWeapon.key);
        Assert.Equal("dagger", slot.rightHand.GetChild(0).name);

        // A hit of 50 followed by Use drinks the only potion and brings HP back to full.
        Hit(girl, 50 + girl.currentStats.defense);
        Engine.Step(60);
        InputFeed.Press(0, "Use");
        Engine.Step(60);
        Assert.Equal(0, slot.inventory.potionCount);
        Assert.Equal(girl.currentStats.maxHP, girl.currentHP);
    }

    [Fact]
    public void TheStairsLeadToTheNextFloorWithTheCameraAndTheResultScreenContinuesRetriesOrLeaves()
    {
        Load(1, 3);
        var girl = PlayerStatus.instance.playerStats[0];
        // Standing on the stairs brings up the prompt within 120 frames, and Use goes down.
        girl.transform.position = Object.FindObjectOfType<ToNextFloorTrigger>().transform.position;
        Engine.Step(120);
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text.EndsWith("Go down the stairs"));
        InputFeed.Press(0, "Use");
        Engine.Step(3);

        Assert.Equal("dungeon", FloorManager.instance.currentFloorName);
        // The tutorial is recorded as cleared, the rooms come from the dungeon folder and the
        // camera is within 1.5 units of the spawn.
        Assert.Equal(new[] { GameProgress.Stages.tutorial }, PlayerStatus.instance.progress.clearedStages);
        Assert.All(Rooms(), r => Assert.StartsWith("Rooms/dungeon/", r.roomData.realRoomPath));
        Assert.Equal(Spawn(0), girl.transform.position);
        Assert.InRange(((Vector2)(Spawn(0) - Object.FindObjectOfType<CameraFollowPlayer>().transform.position)).magnitude, 0f, 1.5f);

        // Gold is set to 0 here so that Continue can be seen resetting it to 50.
        PlayerStatus.instance.playerGolds[0] = 0;
        Engine.Step(60);
        // A hit of 10000 kills the player. After 180 frames the result screen shows one icon under
        // the second stage.
        Hit(girl, 10000);
        Engine.Step(180);
        var result = Object.FindObjectOfType<GameResult>();
        Assert.NotNull(result);
        Assert.Equal(1, result.stageIcons[1].transform.childCount);

        // Continue replays the dungeon with a new player Stats, so girl is read again.
        result.continueButton.onClick.Invoke();
        Engine.Step(3);
        Assert.False(result.gameObject.activeSelf);
        Assert.Equal("dungeon", FloorManager.instance.currentFloorName);
        Assert.Equal(50, PlayerStatus.instance.playerGolds[0]);
        girl = PlayerStatus.instance.playerStats[0];
        Assert.False(girl.dead);

        Engine.Step(60);
        Hit(girl, 10000);
        Engine.Step(180);
        // Retry goes back to the tutorial and clears the progress.
        Object.FindObjectOfType<GameResult>().retryButton.onClick.Invoke();
        Engine.Step(3);
        Assert.Equal("tutorial", FloorManager.instance.currentFloorName);
        Assert.Empty(PlayerStatus.instance.progress.clearedStages);
        girl = PlayerStatus.instance.playerStats[0];

        Engine.Step(60);
        Hit(girl, 10000);
        Engine.Step(180);
        // Exit leaves for the title scene.
        Object.FindObjectOfType<GameResult>().exitButton.onClick.Invoke();
        Engine.Step(3);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void KarmaMeterPotionIconsColourRingAndItemRingShowThePlayer()
    {
        var girl = StartRun();
        // After 250 karma the meter's text reads 1 and its mask is only partly filled.
        KarmaManager.instance.AddKarma(250);
        Engine.Step(60);
        var meter = Object.FindObjectOfType<KarmaMeter>();
        Assert.Equal("1", meter.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.InRange(meter.mask.sizeDelta.y, 5f, 25f);

        var slot = girl.GetComponent<ItemSlot>();
        // With one potion, the first of the three icons is white and the others black.
        slot.GetItem(ItemSpawner.instance.GetItem("potion").GetComponent<DroppedItem>());
        var icons = Object.FindObjectOfType<PotionCountDisplay>().GetComponentsInChildren<UnityEngine.UI.Image>();
        Assert.Equal(new[] { Color.white, Color.black, Color.black }, icons.Select(i => i.color));

        Assert.Equal(PlayerColor.GetColor(0), girl.GetComponentInChildren<PlayerColor>().GetComponent<Renderer>().material.color);

        // Switching to the dagger opens the player's item ring with its name, and the ring hides
        // again within 90 frames.
        slot.GetItem(ItemSpawner.instance.GetItem("dagger", 0).GetComponent<DroppedItem>());
        Engine.Step(30);
        var ring = Resources.FindObjectsOfTypeAll<ItemRing>().Single(r => r.target == girl.transform);
        InputFeed.Press(0, "NextItem");
        Engine.Step(2);
        Assert.True(ring.gameObject.activeSelf);
        Assert.Contains("Dagger", ring.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Engine.Step(90);
        Assert.False(ring.gameObject.activeSelf);
    }

    [Fact]
    public void TheDungeonPlacesEveryRoomApartWithFacingDoorsAtEachJointFromTheStartToTheStairs()
    {
        StartRun();
        // Moves from the tutorial to FloorDB.list[1], the dungeon.
        FloorManager.instance.ToNextFloor();
        Engine.Step(2);

        var rooms = Rooms();
        var floor = FloorDB.list[1];
        // There are two more non-shop rooms than the zones' room counts. With counts {2,2} that
        // makes 6.
        Assert.Equal(floor.roomCountPerZone.Sum() + 2, rooms.Count(r => !r.roomData.hasShop));
        // The start room sits at the origin, and the stairs room is in the last zone, index 1 for
        // two zones.
        Assert.Equal(Vector3.zero, rooms.Single(r => r.roomData.hasStartingPoint).transform.position);
        Assert.Equal(floor.roomCountPerZone.Count - 1, rooms.Single(r => r.roomData.hasStairs).roomData.zoneIndex);
        foreach (var a in rooms)
            foreach (var b in rooms.Where(b => b != a))
                Assert.False(a.roomData.boundary.Intersects(b.roomData.boundary), a.name + " overlaps " + b.name);

        // Joints are root-level Joint(Clone) objects. One fewer joint than rooms means the rooms
        // form a tree.
        var joints = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name == "Joint(Clone)").ToList();
        Assert.Equal(rooms.Length - 1, joints.Count);
        var doors = rooms.SelectMany(r => r.jointOnRoom).Where(j => j.isConnected).ToList();
        foreach (var joint in joints)
        {
            // Exactly two connected doors lie within 2.1 units of each joint, and their offsets
            // cancel, so they face each other across it.
            var facing = doors.Where(d => ((Vector2)(d.transform.position - joint.position)).magnitude < 2.1f).ToList();
            Assert.Equal(2, facing.Count);
            Assert.Equal(Vector2.zero, (Vector2)(facing[0].transform.position - joint.position + facing[1].transform.position - joint.position));
        }
        // Each connected door belongs to exactly one joint.
        Assert.Equal(2 * joints.Count, doors.Count);
        Assert.Single(Object.FindObjectsOfType<ZoneDoor>());
    }

    [Fact]
    public void WithOneWayDoorsTheDungeonTriesTheStartsAndTheZonesOtherJointsAndKeepsNoFailedAttempt()
    {
        StartRun();
        // In the loaded zone prefabs, only joints named left allow entry.
        foreach (var zone in new[] { "1", "2" })
            foreach (var joint in Resources.LoadAll<GameObject>("Rooms/dungeon/" + zone).SelectMany(r => r.GetComponentsInChildren<JointMarker>()))
                joint.wayIn = joint.name == "left";
        UnityEngine.Random.InitState(2);   // the start and the first zone try a joint that fails first
        FloorManager.instance.ToNextFloor();
        Engine.Step(2);
        // the start's joints that fail are logged as warnings; a zone tries its other end joints before that
        Assert.Contains("Warning: DungeonMaker+RoomSelectFailureException", log.ToString());
        Assert.DoesNotContain("No endJoint available", log.ToString());
        // The log is cleared so that the expected warnings do not reach GameTest's exception check
        // at dispose.
        log.GetStringBuilder().Clear();

        var dungeon = FloorManager.instance.dungeonMaker.currentDungeon;
        // The finished dungeon has two zones of three rooms each and five connections, and each
        // ZoneOpenEvent carries its room's zone index.
        Assert.Equal(2, dungeon.rooms.Count);
        Assert.Equal(new[] { 3, 3 }, dungeon.rooms.Select(zone => zone.Count));
        Assert.Equal(5, dungeon.connections.Count);
        Assert.All(Rooms().Where(r => r.GetComponentInChildren<ZoneOpenEvent>()), r => Assert.Equal(r.roomData.zoneIndex, r.GetComponentInChildren<ZoneOpenEvent>().zoneIndex));
    }

    [Fact]
    public void TheLichsRoomEndsTheRunThroughTheEndingBackToTheTitle()
    {
        Load(1, 63);
        var girl = PlayerStatus.instance.playerStats[0];
        FloorManager.instance.ToNextFloor();
        Engine.Step(2);
        var room = Rooms().Single(r => r.roomData.hasStairs);
        // This floor's stairs room has no way down. Its foothold starts the lich cutscene instead.
        Assert.Null(room.GetComponentInChildren<ToNextFloorTrigger>());
        girl.transform.position = room.GetComponentInChildren<FootHoldTrigger>().transform.position;
        Engine.Step(160);
        Assert.True(Pause.isGamePaused);
        // The game pauses with the first meetLich line in the lich's textbox, and Cancel skips the
        // cutscene.
        Assert.Equal(DialogueDB.list.First(d => d.key == "meetLich").text, CutsceneCanvas.GetTextbox("Lich").text.text);
        InputFeed.Press(0, "Cancel");
        Engine.Step(3);
        Assert.False(Pause.isGamePaused);

        var lich = Object.FindObjectsOfType<Stats>().Single(s => s.monsterName == "lich");
        // The room's lights are dimmed below full intensity.
        Assert.All(room.GetComponentsInChildren<AdjustableLight>(), l => Assert.True(l.GetComponentInChildren<Light>().intensity < 1f));
        // The kill is credited to the girl as attacker, and eight seconds at 60 frames follow.
        lich.ApplyDamage(new AttackData { attacker = girl, attackPosition = girl.transform.position, damage = 10000f, damageMultiplier = 1f });
        Engine.Step(60 * 8);
        foreach (var key in new[] { "lichkill", "win_solo" })
        {
            // Both achievements must be set in SteamUserStats, which GameTest resets before every
            // test.
            Steamworks.SteamUserStats.GetAchievement(key, out bool achieved);
            Assert.True(achieved, key);
        }
        Assert.Equal("Ending", SceneManager.GetActiveScene().name);
        Assert.Equal("ending", MusicManager.instance.GetComponent<AudioSource>().clip.name);
        Assert.Equal(DialogueDB.list.First(d => d.key == "ending").text, Object.FindObjectOfType<ImageCutscene>().dialogueText.text);

        // Cancel skips the ending to the title, and the player list is emptied.
        InputFeed.Press(0, "Cancel");
        Engine.Step(3);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.Empty(DDDControl.PlayerManager.instance.players);
    }
}
