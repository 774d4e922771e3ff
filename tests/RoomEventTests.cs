/*
 * Cases load the first floor or build rooms, triggers and events by hand, then step the engine and
 * check trigger flags, object activity, positions, spawn counts and dropped loot. Events take
 * their input from a triggers list of TriggerObjects, which the Event helper fills, and several
 * cases chain them so that one trigger set true drives many events. A Reset on one event is seen
 * to clear its inputs and theirs too. Area makes a box collider under an optional parent, Part
 * makes a bare object at a local position, and Room makes a RoomComponent that spawned enemies can
 * be counted under.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

// Rooms lock, spawn, wait for the kills and open; their triggers and events.
public class RoomEventTests : GameTest
{
    /// <summary>
    /// Loads scene 1 and returns its PlayerControl; the cases then set its transform directly to
    /// place the player.
    /// </summary>
    static PlayerControl StartGame()
    {
        Load(1, 5);
        return Object.FindObjectOfType<PlayerControl>();
    }

    static T Event<T>(GameObject holder, params TriggerObject[] triggers) where T : TriggerObject
    {
        // The component is added to the given holder, so one object can carry several events that
        // share its collider, and the listed triggers become its inputs in order.
        var t = holder.AddComponent<T>();
        t.triggers.AddRange(triggers);
        return t;
    }

    static GameObject Area(string name, Transform parent, Vector2 at, Vector2 size, bool trigger = true)
    {
        var go = new GameObject(name);
        // SetParent with false keeps the local values, and a null parent leaves the object at the
        // scene root, where at becomes a world position.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = at;
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        // Areas are trigger boxes by default; passing false gives a solid collider, as used for a
        // wall, a gate or a bridge.
        box.isTrigger = trigger;
        return go;
    }

    [Fact]
    public void EnteringARoomLocksItSpawnsEnemiesAndOpensOnceTheyAreDead()
    {
        var player = StartGame();
        var foothold = Object.FindObjectOfType<FootHoldTrigger>();
        var room = foothold.GetComponentInParent<RoomComponent>();
        var connected = room.jointOnRoom.Where(j => j.isConnected).ToList();
        Assert.NotEmpty(connected);
        // Before the player arrives, every connected joint is inactive and the doors stand open.
        Assert.All(connected, j => Assert.False(j.gameObject.activeSelf));

        player.transform.position = foothold.transform.position;
        // Standing on the foothold for 60 steps closes the room: the joints turn active and two
        // skeletons spawn under it.
        Engine.Step(60);
        Assert.All(connected, j => Assert.True(j.gameObject.activeSelf));
        var enemies = room.GetComponentsInChildren<Stats>();
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.Equal("skeleton", e.monsterName));
        var check = room.GetComponentInChildren<CheckEnemyDeathTrigger>();
        Assert.False(check.triggered);

        // Walking at a closed door stops at it: the door's inner side lies 1.75 from the room's centre.
        var door = (connected[0].transform.position - room.transform.position) / 2;
        // Out is the player's offset from the room centre, dotted with the unnormalised half-way
        // door vector, so it grows toward that door and scales with the door vector's length.
        float Out() { var p = player.transform.position - room.transform.position; return p.x * door.x + p.y * door.y; }
        // The stick is held toward the first connected door for the rest of the case, so the
        // player keeps pushing once the door opens.
        InputFeed.SetAxis(0, "Horizontal", door.x);
        InputFeed.SetAxis(0, "Vertical", door.y);
        player.transform.position = room.transform.position + door;
        Engine.Step(30);
        // Starting halfway out, 30 steps of walking leave Out in a narrow band, because the closed
        // door holds the player in.
        Assert.InRange(Out(), 1f, 1.25f);

        var hero = player.GetComponent<Stats>();
        // A hit of 1000 damage kills each skeleton. Five seconds later the death check has fired,
        // the joints are inactive, and the held stick has carried the player past 3.
        foreach (var e in enemies)
            e.ApplyDamage(new AttackData { attacker = hero, attackPosition = hero.transform.position, damage = 1000f, damageMultiplier = 1f });
        Engine.Step(60 * 5);
        Assert.True(check.triggered);
        Assert.All(connected, j => Assert.False(j.gameObject.activeSelf));
        Assert.True(Out() > 3f, "through the opened door");
    }

    [Fact]
    public void APlateOpensTheBridgeAndTheChestWhichDropsItsLoot()
    {
        var player = StartGame();
        // The prefab is placed at x 40, away from the start room, so its gold can be picked out by
        // x above 30.
        var room = Object.Instantiate(Resources.Load<GameObject>("Rooms/dungeon/1/room1"), new Vector3(40, 0, 0), Quaternion.identity);
        var delay = room.GetComponentInChildren<DelayedTrigger>();
        var plate = delay.triggers[0];
        var bridge = room.GetComponentInChildren<BridgeEvent>();
        var box = room.GetComponentInChildren<BoxOpenEvent>();
        Engine.Step(5);
        Assert.False(plate.triggered);

        // The seed is fixed just before the plate is pressed, so the gold count and the dropped
        // items come out the same on each run.
        UnityEngine.Random.InitState(5);
        player.transform.position = plate.transform.position;
        Engine.Step(2);
        Assert.True(plate.triggered && !delay.triggered);
        // Leaving the plate does not stop the chain: 40 steps later the delay has fired, and the
        // bridge has started but not finished.
        player.transform.position = Vector3.zero;
        Engine.Step(40);
        Assert.True(delay.triggered && bridge.alreadyHappened && !bridge.triggered);
        Engine.Step(60);
        Assert.True(bridge.triggered);
        Assert.False(bridge.GetComponent<Collider2D>().enabled);
        // Once the bridge reports triggered, its collider is off and its planks lie flat at 0°
        // about x.
        Assert.Equal(0f, bridge.bridge.transform.localEulerAngles.x, 2);
        Engine.Step(60);
        Assert.True(box.triggered);
        Engine.Step(60);
        // The lid is checked by where it sends the up vector rather than by its Euler angles,
        // which can name one rotation in several ways; it must land within 0.01 of up turned -130°
        // about x.
        var lid = box.lid.transform.localRotation * Vector3.up - Quaternion.Euler(-130, 0, 0) * Vector3.up;
        Assert.True(Mathf.Abs(lid.y) + Mathf.Abs(lid.z) < 0.01f);
        // From the seed: gold and potions by their default rates for one player, a weapon at one in two, an accessory at one in five.
        Assert.Equal(21, Object.FindObjectsOfType<Gold>().Count(g => g.transform.position.x > 30));
        Assert.Equal(new[] { "key", "hammer", "headband", "potion" }, room.GetComponentsInChildren<DroppedItem>().Select(d => d.key));
    }

    [Fact]
    public void OrNotDelayedAndDebugTriggersFollowTheirInputs()
    {
        var a = Make<TriggerObject>("a");
        var b = Make<TriggerObject>("b");
        // or listens to a and b, not has a as its input and b in its separate trigger field,
        // delayed waits on or, and debug waits on a.
        var or = Event<OrTrigger>(new GameObject("or"), a, b);
        var not = Event<NotTrigger>(new GameObject("not"), a);
        not.trigger = b;
        var delayed = Event<DelayedTrigger>(new GameObject("delayed"), or);
        delayed.delay = 0.5f;
        var debug = Event<DebugTrigger>(new GameObject("debug"), a);
        // P is pressed while a is still false, and debug stays off, because it needs both the key
        // and its input.
        Input.Press(KeyCode.P);
        Engine.Step();
        Assert.False(or.triggered || not.triggered || debug.triggered);

        b.triggered = true;
        Engine.Step();
        Assert.True(or.triggered);
        Assert.False(not.triggered);
        a.triggered = true;
        Engine.Step();
        // With a and b both true, not is still false; it turns true only once b goes false.
        Assert.False(not.triggered);
        b.triggered = false;
        Engine.Step(28);
        // or turned true on the step after b was set. 29 steps later the half-second delay, 30
        // steps at 60 a second, has not run out; 4 steps after that, it has.
        Assert.True(not.triggered && or.triggered && !delayed.triggered);
        Engine.Step(4);
        Assert.True(delayed.triggered && !debug.triggered);
        Input.Press(KeyCode.P);
        Engine.Step();
        Assert.True(debug.triggered);

        // Resetting delayed also clears a, which is an input two links back through or, so or is
        // false after the next step.
        delayed.Reset();
        Assert.False(a.triggered || delayed.triggered);
        Engine.Step();
        Assert.False(or.triggered);
    }

    [Fact]
    public void AHitTriggerTakesAPlayersAttackOnceAndARepeatingOneAgainAfterItsPeriod()
    {
        var hit = Make<HitTrigger>();
        hit.onlyByPlayer = true;
        var monster = Make<Stats>("monster");
        var hero = Make<Stats>("hero");
        hero.gameObject.tag = "Player";
        monster.enabled = hero.enabled = false;
        var once = System.Guid.NewGuid();
        var repeating = System.Guid.NewGuid();
        // onlyByPlayer rejects the untagged monster and accepts the hero tagged Player; an attack
        // with a second Guid is rejected as well until Reset.
        Assert.Equal(AttackListener.AttackResultType.Invalid, hit.ValidateAttack(new AttackData { attacker = monster }, once));
        Assert.Equal(AttackListener.AttackResultType.Valid, hit.ValidateAttack(new AttackData { attacker = hero }, once));
        Assert.Equal(AttackListener.AttackResultType.Invalid, hit.ValidateAttack(new AttackData { attacker = hero }, repeating));

        hit.Reset();
        // repeatPerSecond 2 gives a half-second period. With triggered cleared by hand, 20 steps
        // is a third of a second and too soon, while 32 steps is past the 30 the period needs.
        var repeat = new AttackData { attacker = hero, repeat = true, repeatPerSecond = 2f };
        Assert.Equal(AttackListener.AttackResultType.Valid, hit.ValidateAttack(repeat, repeating));
        hit.triggered = false;
        Engine.Step(20);
        Assert.Equal(AttackListener.AttackResultType.Invalid, hit.ValidateAttack(repeat, repeating));
        Engine.Step(12);
        Assert.Equal(AttackListener.AttackResultType.Valid, hit.ValidateAttack(repeat, repeating));
    }

    [Fact]
    public void ALimitedLoopFiresOnceMoreThanItsCountAndAnUnlimitedOneKeepsGoing()
    {
        var start = Make<TriggerObject>();
        // Each lever firing logs Lever Triggered, so the match count adds up firings across both
        // loops.
        int Fired() => System.Text.RegularExpressions.Regex.Matches(log.ToString(), "Lever Triggered").Count;
        LoopEvent Loop(bool limited)
        {
            var lever = Make<LeverEvent>();
            lever.stick = new GameObject("stick");
            // The lever is disabled so that only the loop calls it, once every half-second period.
            lever.enabled = false;
            var loop = Event<LoopEvent>(new GameObject("loop"), start);
            loop.invoked.Add(lever);
            loop.period = 0.5f;
            loop.limited = limited;
            loop.maxCount = 2;
            return loop;
        }
        Loop(true);
        Engine.Step(5);
        Assert.Equal(0, Fired());
        start.triggered = true;
        Engine.Step();
        // The limited loop with maxCount 2 fires on the step its start turns true, again after 31
        // steps, and a third time within the next 120 steps, then stops: 3 firings for a count of
        // 2.
        Assert.Equal(1, Fired());
        Engine.Step(31);
        Assert.Equal(2, Fired());
        Engine.Step(120);
        Assert.Equal(3, Fired());

        Loop(false);
        // The unlimited loop's start is already true, so in 1 + 124 steps it fires at once and
        // again at four more half-second periods, adding 5 firings to the first loop's 3.
        Engine.Step(1 + 31 * 4);
        Assert.Equal(3 + 5, Fired());
    }

    static RoomComponent Room(string name, Vector3 at)
    {
        var room = Make<RoomComponent>(name);
        room.transform.position = at;
        return room;
    }

    [Fact]
    public void RandomSpawnsSpendTheBudgetByPlayerCountAndCapEachTypeAtItsMax()
    {
        StartGame();
        int Spawn(int size)
        {
            // Each call makes a fresh room at y 40 with a 6 by 6 area, so the returned count
            // covers that one spawner.
            var room = Room("room", new Vector3(0, 40, 0));
            var spawner = Event<EnemyRandomSpawnEvent>(Area("area", room.transform, Vector2.zero, Vector2.one * 6));
            spawner.spawnSize = size;
            spawner.EnemyCandidates = new[] { Resources.Load<GameObject>("skeleton") };
            Engine.Step();
            Assert.True(spawner.triggered);
            return room.GetComponentsInChildren<Stats>().Length;
        }
        // The tutorial floor has skeletons at cost 1, at most 2 per player.
        Assert.Equal(1, Spawn(1));
        // A budget of 1 buys one skeleton, and a budget of 10 hits the one-player cap of 2.
        Assert.Equal(2, Spawn(10));
        // Copying player 0's stats into slot 1 and marking it Active adds a second player, which
        // raises the multiplier to 1.5.
        PlayerStatus.instance.playerStats[1] = PlayerStatus.instance.playerStats[0];
        PlayerStatus.instance.status[1] = PlayerStatus.CharacterStatus.Active;
        Assert.Equal(1.5f, EnemyRandomSpawnEvent.GetPlayerCountMultiplier());
        // A budget of 1.5 buys a second skeleton; the cap becomes 3.
        Assert.Equal(2, Spawn(1));
        Assert.Equal(3, Spawn(10));
    }

    [Fact]
    public void FixedSpawnsUseTheirPointsOrTheAreaAndABossSwarmReportsItsCount()
    {
        StartGame();
        var room = Room("room", new Vector3(0, 60, 0));
        var skeleton = Resources.Load<GameObject>("skeleton");
        var points = Make<EnemySpawnEvent>("points", room.gameObject);
        points.enemyList.AddRange(new[] { skeleton, skeleton });
        // The point objects sit at the scene root, so their positions are world positions, and the
        // first two skeletons land exactly on them with z 0.
        points.spawnPositions.AddRange(new[] { new Vector2(-2, 61), new Vector2(2, 62) }.Select(p => Area("point", null, p, Vector2.one).transform));
        var area = Area("area", room.transform, new Vector2(10, 0), new Vector2(2, 2));
        var inArea = Event<EnemySpawnEvent>(area);
        inArea.enemyList.AddRange(new[] { skeleton, skeleton, skeleton });
        inArea.spawnInArea = true;
        Engine.Step();
        var spawned = Object.FindObjectsOfType<Stats>().Where(s => s.monsterName == "skeleton").Select(s => s.transform.position).ToList();
        Assert.Equal(5, spawned.Count);
        Assert.Equal(new Vector3(-2, 61, 0), spawned[0]);
        Assert.Equal(new Vector3(2, 62, 0), spawned[1]);
        // The area is 2 by 2 at local (10, 0) under the room at y 60, so all three area spawns lie
        // within 1 of (10, 60).
        Assert.All(spawned.Skip(2), p => Assert.True(Mathf.Abs(p.x - 10) <= 1 && Mathf.Abs(p.y - 60) <= 1, p.ToString()));

        var boss = new GameObject("boss");
        boss.transform.SetParent(room.transform, false);
        // The boss's animator declares an Int named spawnedCount, and the swarm's count is read
        // back through that parameter.
        boss.AddComponent<Animator>().controller = new AnimatorControllerData { parameters = { new AnimatorControllerData.Parameter { name = "spawnedCount", kind = "Int" } } };
        var swarm = boss.AddComponent<SpawnMonsterInAnimation>();
        swarm.monsterPrefabs = new System.Collections.Generic.List<GameObject> { skeleton };
        swarm.monsterCount = new System.Collections.Generic.List<int> { 3 };
        swarm.spawnPosition = Area("circle", boss.transform, Vector2.zero, Vector2.one).AddComponent<CircleCollider2D>();
        swarm.spawnPosition.radius = 3f;
        Engine.Step();
        // The three minions are found under the boss's parent, which is the room.
        swarm.SpawnMonsterSwarm(-1);
        var minions = boss.transform.parent.GetComponentsInChildren<Stats>();
        Assert.Equal(3, minions.Length);
        Engine.Step(20);
        Assert.Equal(8f, boss.GetComponent<Animator>().GetFloat("spawnedCount"));
        Object.Destroy(minions[0].gameObject);
        Engine.Step(20);
        Assert.Equal(5f, boss.GetComponent<Animator>().GetFloat("spawnedCount"));
    }

    static GameObject Part(string name, Vector3 local, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.localPosition = local;
        go.SetActive(active);
        return go;
    }

    [Fact]
    public void TrapsWallsZoneDoorsAndBridgesMoveAsTheirEventsSay()
    {
        var on = Make<TriggerObject>();
        // One trigger, set true at the start, drives every event in this case.
        on.triggered = true;
        SpikeTrapEvent Spikes(SpikeTrapEvent.EventType type)
        {
            var trap = Event<SpikeTrapEvent>(new GameObject(type.ToString()), on);
            trap.eventType = type;
            trap.spike = Part("spike", Vector3.forward);
            // Each spike starts raised at local forward, with its hurt box inactive.
            trap.attackTrigger = Part("hurt", Vector3.zero, false);
            return trap;
        }
        var poke = Spikes(SpikeTrapEvent.EventType.Poke);
        var up = Spikes(SpikeTrapEvent.EventType.Up);
        var wall = Event<ShowUpEvent>(Area("wall", null, Vector2.zero, Vector2.one, false), on);
        wall.objectToShow = Part("stones", new Vector3(0, 0, 4.1f), false);
        // The wall's stones start hidden at local z 4.1 with the wall's collider off; showing up
        // turns both on and raises the stones to z 0.
        wall.GetComponent<Collider2D>().enabled = false;
        var gate = Event<ShowUpEvent>(Area("gate", null, new Vector2(0, 20), Vector2.one, false), on);
        gate.objectToShow = Part("bars", Vector3.zero);
        // reverse makes the gate do the opposite: its standing bars and its collider go away.
        gate.reverse = true;
        var shake = Event<ShakeEvent>(Part("shake", Vector3.zero), on);
        var room = Room("room", Vector3.zero);
        var vase = Event<ObjBreak>(Area("vase", room.transform, Vector2.zero, Vector2.one, false), on);
        vase.brokenObject = Part("shards", Vector3.zero);
        Part("whole", Vector3.zero).transform.SetParent(vase.transform);
        var door = Make<ZoneDoor>();
        door.zoneIndex = 2;
        door.gameObject.SetActive(false);
        // Two levers share zone 2 with the door. After one step only one of them is still active
        // and the door appears; it vanishes again later.
        var levers = new[] { Make<ZoneOpenEvent>(), Make<ZoneOpenEvent>() };
        foreach (var lever in levers)
        {
            lever.zoneIndex = 2;
            lever.triggers.Add(on);
        }
        var bridge = Event<BridgeEvent>(Area("bridge", null, new Vector2(0, -20), new Vector2(4, 2), false), on);
        bridge.GetComponent<Collider2D>().enabled = false;
        // The reversed bridge switches its disabled collider on when triggered.
        bridge.reverse = true;
        bridge.bridge = Part("planks", Vector3.zero);

        Engine.Step();
        Assert.True(poke.attackTrigger.activeSelf && up.attackTrigger.activeSelf && wall.objectToShow.activeSelf);
        Assert.True(wall.triggered && bridge.triggered && bridge.GetComponent<Collider2D>().enabled);
        Assert.Single(levers, l => l.gameObject.activeSelf);
        Assert.True(door.gameObject.activeSelf);
        Engine.Step();
        // The shards are cloned into the room as its second child, next to the vase, while the
        // whole vase hides and its collider turns off.
        Assert.Equal("shards(Clone)", room.transform.GetChild(1).name);
        Assert.False(vase.transform.GetChild(0).gameObject.activeSelf || vase.GetComponent<Collider2D>().enabled);
        Engine.Step(65);
        // Poke stabs and withdraws: after 66 steps its hurt box is off, and it reports triggered
        // only later, once the spike is back at forward. Up stays out with its hurt box on.
        Assert.False(poke.attackTrigger.activeSelf || poke.triggered);
        Assert.True(up.triggered && up.attackTrigger.activeSelf);
        Assert.Equal(Vector3.zero, up.spike.transform.localPosition);
        Assert.Equal(0f, wall.objectToShow.transform.localPosition.z);
        Engine.Step(60);
        Assert.True(poke.triggered && shake.triggered && !door.gameObject.activeSelf);
        Assert.True(gate.triggered && !gate.objectToShow.activeSelf && !gate.GetComponent<Collider2D>().enabled);
        Assert.Equal(Vector3.forward, poke.spike.transform.localPosition);
        Assert.Equal(Vector3.zero, shake.transform.localPosition);

        up.Reset();
        wall.Reset();
        gate.Reset();
        Engine.Step(61);
        // Reset on up clears its input on as well, and 61 steps bring the spike back to forward;
        // the event type does not change.
        Assert.False(up.triggered || up.attackTrigger.activeSelf || on.triggered);
        Assert.Equal(Vector3.forward, up.spike.transform.localPosition);
        Assert.Equal(SpikeTrapEvent.EventType.Up, up.eventType);
        // Reset undoes each: the wall sinks away, the gate's bars stand again.
        Engine.Step(30);
        Assert.False(wall.objectToShow.activeSelf || wall.GetComponent<Collider2D>().enabled || gate.triggered);
        Assert.True(gate.objectToShow.activeSelf && gate.GetComponent<Collider2D>().enabled);
        Assert.Equal(0f, gate.objectToShow.transform.localPosition.z);
    }

    [Fact]
    public void APlayerSeesPromptsPressesPlatesAndIsFollowedOrMoved()
    {
        var player = StartGame();
        var info = Object.FindObjectOfType<DDDUI.InGameHUD>().infos[player.playerInput];
        Assert.EndsWith("Move with the stick", info.text.text);
        var sign = Area("sign", null, new Vector2(0, 80), Vector2.one * 2);
        // The foothold trigger and the plate share the sign's collider, while the once plate and
        // the marker take the foothold as their input.
        var step = Event<FootHoldTrigger>(sign);
        var plate = Event<PlateButtonEvent2>(sign);
        var button = plate.button = Part("button", Vector3.zero);
        var once = Event<PlateButtonEvent>(Part("once", Vector3.zero), step);
        once.button = Part("button", Vector3.zero);
        var marker = Event<PositionSnapEvent>(Part("marker", Vector3.forward), step);
        marker.target = player.transform;

        player.transform.position = sign.transform.position;
        Engine.Step(70);
        Assert.True(step.triggered && plate.triggered && once.triggered);
        Assert.Equal(Vector3.forward, button.transform.localPosition);
        Assert.Equal(Vector3.forward, once.button.transform.localPosition);
        player.transform.position += Vector3.right * 5;
        Engine.Step(70);
        // The marker takes the player's x and y but keeps its own z of 1.
        Assert.Equal(new Vector3(5, 80, 1), marker.transform.position);
        // Off the sign, the prompt hides, the foothold and the plate release, and the plate's
        // button springs back. The once plate stays triggered with its button down.
        Assert.False(info.gameObject.activeSelf || step.triggered || plate.triggered);
        Assert.True(once.triggered);
        Assert.Equal(Vector3.zero, button.transform.localPosition);
        // With a crate on it too, the plate stays down until the last one leaves.
        var crate = Area("crate", null, new Vector2(0, 80), Vector2.one).AddComponent<Rigidbody2D>();
        // The crate is placed on the plate, and the player steps on and then off again.
        player.transform.position = sign.transform.position;
        Engine.Step(5);
        player.transform.position += Vector3.right * 5;
        Engine.Step(5);
        Assert.True(plate.triggered);
        crate.transform.position = Vector3.right * 5;
        Engine.Step(5);
        // The plate releases only once the crate is moved off too.
        Assert.False(plate.triggered);

        var move = Event<MovePlayerEvent>(new GameObject("move"));
        move.col = Area("arena", null, new Vector2(0, -50), Vector2.one * 4).GetComponent<BoxCollider2D>();
        // With no inputs listed, MovePlayerEvent still acts on the next step and puts the player
        // inside the arena box.
        Engine.Step();
        Assert.Contains(move.col, Physics2D.OverlapPointAll(player.transform.position));
    }

    [Fact]
    public void EventsShootExplodeDropLootWakeStatuesAndDimTheLightsButTheNearest()
    {
        StartGame();
        var ambient = RenderSettings.ambientLight;
        var on = Make<TriggerObject>();
        on.triggered = true;
        var turret = Make<Stats>("turret");
        turret.monsterName = "skeleton";
        var shooter = Event<ProjectileSpawnEvent>(new GameObject("shooter"), on);
        // The projectile spawner sits on a Stats named skeleton, and the shooter asks it for
        // slash.
        shooter.spawner = Make<ProjectileSpawner>("spawner", turret.gameObject);
        shooter.projectileName = "slash";
        var trap = Event<ExplodeTrapEvent>(Part("trap", new Vector3(3, 3, 0)), on);
        var statue = Event<ActivateGargoyleEvent>(new GameObject("statue"), on);
        var anim = Make<Animator>("body", statue.gameObject);
        anim.controller = new AnimatorControllerData { parameters = { new AnimatorControllerData.Parameter { name = "active", kind = "Bool" }, new AnimatorControllerData.Parameter { name = "speed", kind = "Float" } } };
        statue.speed = 2f;
        var gift = Event<SpecificItemSpawnEvent>(Area("chest", null, new Vector2(60, 0), Vector2.one * 4), on);
        gift.collider = gift.GetComponent<Collider2D>();
        gift.toSpawn = "dagger";
        var lights = new[] { Make<AdjustableLight>("near"), Make<AdjustableLight>("far") };
        foreach (var torch in lights)
        {
            Make<Light>("light", torch.gameObject).intensity = 4f;
            Make<ParticleSystem>("fire", torch.gameObject);
        }
        lights[1].transform.position = Vector3.up * 30;
        var final = Event<FinalBattleEvent>(new GameObject("final"), on);
        final.lights = lights;
        var target = Make<TriggerObject>("target");
        var other = Event<TriggerOtherEvent>(new GameObject("other"), on);
        other.otherTrigger = target;
        // other sets target, target's ResetEvent resets other, and that reset clears on as well,
        // so after one step none of the three is left set.
        Event<ResetEvent>(new GameObject("reset"), target).toReset = new TriggerObject[] { other };

        Engine.Step();
        var shots = Object.FindObjectsOfType<ProjectileAttackListener>();
        // Exactly one slash is flying, and the trap's kaboom sits at the trap's position.
        Assert.Single(shots, p => p.name.StartsWith("slash"));
        Assert.Equal(trap.transform.position, shots.Single(p => p.name.StartsWith("kaboom")).transform.position);
        Assert.True(anim.GetBool("active") && anim.GetFloat("speed") == 2f);
        Assert.False(on.triggered || target.triggered || other.alreadyHappened);
        Engine.Step(119);
        var rig = Object.FindObjectOfType<CameraFollowPlayer>().transform.position;
        // The near torch is placed 5.5 to the right of the camera rig. After 60 steps it keeps a
        // dimmed 2.2 of its 4, while the far one, 30 up, goes fully dark.
        lights[0].transform.position = rig + Vector3.right * 5.5f;
        Engine.Step(60);
        Assert.Equal(2.2f, lights[0].GetComponentInChildren<Light>().intensity, 2);
        Assert.Equal(0f, lights[1].GetComponentInChildren<Light>().intensity);
        // The dagger drops inside the chest area at x 60.
        Assert.Single(Object.FindObjectsOfType<DroppedItem>(), d => d.key == "dagger" && d.transform.position.x > 50);

        // Restoring after the fade, or halfway through another, brings the sun and the ambient light back for good.
        var sun = Object.FindObjectOfType<LightModifier>().GetComponent<Light>();
        // The final battle has switched the sun off.
        Assert.False(sun.enabled);
        LightModifier.RestoreLight();
        Engine.Step(180);
        Assert.True(sun.enabled && sun.color.Equals(Color.white) && RenderSettings.ambientLight.Equals(ambient));
        LightModifier.FadeLight();
        // Calling RestoreLight 60 steps into a new fade still ends with the sun and the ambient
        // light as they were.
        Engine.Step(60);
        LightModifier.RestoreLight();
        Engine.Step(180);
        Assert.True(sun.enabled && sun.color.Equals(Color.white) && RenderSettings.ambientLight.Equals(ambient));
    }
}
