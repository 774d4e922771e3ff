/*
 * Each test drives the game's combat code one frame at a time. It builds a world, either a full
 * run from StartRun or only the pieces that hits reach (built by World). It spawns monsters from
 * Resources and feeds input through InputFeed. Then it steps frames and checks HP, stun, stamina,
 * drops and hits against worked numbers. The expected values follow from the game's stats as the
 * inline comments trace them, so a change to those stats has to be carried into these numbers.
 */
using System;
using System.Linq;
using DDDControl;
using DDDUI;
using Rewired;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Fighting in the game scene as the host builds it: the player's attack against a monster, the
// monsters' aim and shots, guards; then the rules these rest on.
public class CombatTests : GameTest
{
    static Stats Spawn(string name, Vector3 at)
    {
        // Loads the named prefab from Resources and places it with no rotation. One step lets the
        // new object run a frame before its Stats is read, and GetComponent gives null if the
        // prefab has none.
        var go = Object.Instantiate(Resources.Load<GameObject>(name), at, Quaternion.identity);
        Engine.Step();
        return go.GetComponent<Stats>();
    }

    static void StepUntil(Func<bool> done)
    {
        // The condition is checked before each step, so one that is already true costs no frames.
        // The 240-frame cap stops a condition that never comes true from hanging the test, and the
        // assert below then fails it.
        for (int i = 0; i < 240 && !done(); i++)
            Engine.Step();
        Assert.True(done());
    }

    // The player turns to the target with the stick, lets go and slashes.
    static void Slash(Stats girl, Stats target)
    {
        // The cast to Vector2 drops z, so the stick points along the flat direction to the target.
        // For example, a target 1.5 straight up gives (0, 1).
        var to = ((Vector2)(target.transform.position - girl.transform.position)).normalized;
        InputFeed.SetAxis(0, "Horizontal", to.x);
        InputFeed.SetAxis(0, "Vertical", to.y);
        // The stick is held for two frames, then both axes go back to zero. Attack is pressed only
        // after that, and no frame is stepped after the press, so callers must step or use
        // StepUntil to see the hit land.
        Engine.Step(2);
        InputFeed.SetAxis(0, "Horizontal", 0);
        InputFeed.SetAxis(0, "Vertical", 0);
        InputFeed.Press(0, "Attack");
    }

    /// <summary>
    /// Counts only objects active in the hierarchy whose name starts with the prefix. With no
    /// prefix given, every active T is counted.
    /// </summary>
    static int Active<T>(string name = "") where T : Component =>
        Object.FindObjectsOfType<T>().Count(c => c.gameObject.activeInHierarchy && c.name.StartsWith(name));

    [Fact]
    public void ThePlayersSlashHurtsKnocksDownAndKillsASkeletonThatLeavesGoldKarmaAndTheKill()
    {
        var girl = StartRun();
        var skeleton = Spawn("skeleton", girl.transform.position + Vector3.up * 1.5f);
        var body = skeleton.GetComponent<Rigidbody2D>();

        // sword0 20 - defense 2 = 18 a slash; the skeleton has 60 HP and maxStun 30.
        Slash(girl, skeleton);
        // Waits for the first drop in HP instead of a fixed frame count, because the swing takes
        // frames to connect. 60 - 18 gives the 42 checked next.
        StepUntil(() => skeleton.currentHP < 60f);
        Assert.Equal(42f, skeleton.currentHP);
        // Both stop for the hit; the row's knockBack 3 pushes the skeleton; its HP bar follows it.
        Assert.Equal(0f, skeleton.GetComponent<Actor>().anim.speed);
        Assert.Equal(0f, girl.GetComponent<Actor>().anim.speed);
        Assert.Equal(3f, body.velocity.magnitude, 3);
        var bar = InGameHUD.usedHPBars[skeleton.transform];
        Engine.Step();
        // One more frame lets the bar catch up; its x scale matches 42 / 60 = 0.7.
        Assert.Equal(0.7f, bar.bar.localScale.x, 3);
        Assert.Equal(Camera.main.GetCanvasPosition(skeleton.transform.position), ((RectTransform)bar.transform).anchoredPosition);

        // Each later slash first waits 30 frames, then waits until HP is below 60 - 18 * hits + 1.
        // That bound is 25 after the second slash (24 expected) and 7 after the third (6
        // expected); the +1 keeps float rounding from stalling the wait.
        for (int hits = 2; hits <= 3; hits++)
        {
            Engine.Step(30);
            Slash(girl, skeleton);
            StepUntil(() => skeleton.currentHP < 60f - 18f * hits + 1);
        }
        // The third slash's stun, 45 less what wore off, passes 30: the skeleton is down.
        Assert.Equal(0f, skeleton.currentStun);
        Engine.Step(2);
        Assert.False(skeleton.GetComponent<Actor>().anim.GetBool("walking"));

        // Its soul (1) brings the karma to one player's first threshold, 200; the next is 300.
        KarmaManager.instance.AddKarma(199f);
        Engine.Step(30);
        Slash(girl, skeleton);
        // The fourth slash does 18 against the 6 HP left, so this wait ends in death.
        StepUntil(() => skeleton.dead);
        Assert.Equal(5, Active<Gold>());
        Assert.Equal(1, KarmaManager.lifeToken);
        Assert.Equal(300f, KarmaManager.GetKarmaToNextToken());
        // The kill is counted under the weapon used, sword.
        Assert.Equal(1, PlayerStatus.instance.progress.killCount["sword"]);
    }

    [Fact]
    public void TheLichAimsAtTheNearestActivePlayerItsMissileSeeksHerAndHerGuardBlocksItForStamina()
    {
        var girl = StartRun();
        // The lich spawns at (30, 35.5). That puts it 5.5 from her at (30, 30) and 4.5 from the
        // other player at (30, 40), so the other player is the nearest.
        girl.transform.position = new Vector3(30, 30, 0);
        var other = Make<Stats>("other");
        other.monsterName = "Girl";
        other.transform.position = new Vector3(30, 40, 0);
        // The made object counts as a player only once it is stored as player 1 and marked Active.
        PlayerStatus.instance.playerStats[1] = other;
        PlayerStatus.instance.status[1] = PlayerStatus.CharacterStatus.Active;
        var lich = Spawn("lich", new Vector3(30, 35.5f, 0));
        var seeker = lich.GetComponent<AITargetSeeker>();
        Assert.Equal(other.transform, seeker.target);

        // Marking player 1 Dead leaves her as the only target, so the next missile must aim at
        // her. Holding Evade keeps her guard up, as the blocked hit below shows.
        PlayerStatus.instance.status[1] = PlayerStatus.CharacterStatus.Dead;
        InputFeed.Hold(0, "Evade");
        StepUntil(() => Active<ProjectileTargetSeeking>() == 1);
        var missile = Object.FindObjectOfType<ProjectileTargetSeeking>();
        Assert.Equal(girl.transform, missile.target);

        // The missile turns after her as she steps aside; her guard faces it.
        girl.transform.position += Vector3.right * 2;
        StepUntil(() => girl.currentHP < 100f);
        // (25 + 10 ice) * 0.9 on floor 0, a third through the guard; stun 10 * 2.5 in stamina.
        Assert.Equal(100f - 31.5f * 0.33f, girl.currentHP, 3);
        Assert.Equal(75f, girl.currentStamina, 3);
        Assert.Equal(1, Active<SelfDisable>("defense"));
        Assert.True(InGameHUD.usedStaminaBars.ContainsKey(girl.transform));
        // After the hit the missile is a child of her transform.
        Assert.Equal(girl.transform, missile.transform.parent);
    }

    // The run's objects that hits reach, without the scene: players, effects, HUD, camera; the floor.
    static void World(int players, int floor)
    {
        var manager = Make<PlayerManager>();
        manager.CreatePlayerWithLastInput();
        if (players > 1)
        {
            InputFeed.Attach(1);
            InputFeed.Press(1, "Select");
            Engine.Step();
            manager.CreatePlayerWithLastInput();
        }
        Make<EffectSpawner>().reservedGold = 0;
        var status = Make<PlayerStatus>();
        status.startingWeapons = new[] { "sword" };
        Make<InGameHUD>().huds = new PlayerHUD[0];
        // Camera.main finds the camera tagged MainCamera, and the HP bar position check relies on
        // that.
        Make<Camera>("Main Camera").gameObject.tag = "MainCamera";
        var floorObject = new GameObject("FloorManager");
        // The component is added while its object is inactive, so startFloor is set before the
        // component's Awake runs on activation.
        floorObject.SetActive(false);
        floorObject.AddComponent<FloorManager>().startFloor = floor;
        floorObject.SetActive(true);
    }

    /// <summary>
    /// The elemental multiplier of 2 makes fire count double; stun and shakeTime are fixed for
    /// every hit.
    /// </summary>
    static AttackData Hit(float damage, Vector2 from, float fire = 0f)
    {
        return new AttackData { attackPosition = from, damage = damage, fireDamage = fire, damageMultiplier = 1f, elementalMultiplier = 2f, shakeTime = 0.2f, stun = 1f };
    }

    [Fact]
    public void EnemiesGrowWithPlayersAndFloorDamageTakesDefenseAndResistancesAGuardHoldsInFrontStrongWillOnce()
    {
        // Two players on floor 2, so both the player scaling and the floor scaling apply.
        World(2, 2);
        var lich = Spawn("lich", Vector3.zero);

        // Two players: HP and gold * 1.2; floor 2: HP and defense * 1.5.
        Assert.Equal(900f, lich.currentHP, 3);
        Assert.Equal(7.5f, lich.currentStats.defense, 3);
        Assert.Equal(60, lich.currentStats.gold);

        // (30 - 7.5) * 1 + (1 - 0 fireRes) * 10 * 2 = 42.5
        Assert.Equal(AttackListener.AttackResultType.Valid, lich.ApplyDamage(Hit(30f, new Vector2(0, 3), 10f)));
        // 900 - 42.5 = 857.5.
        Assert.Equal(857.5f, lich.currentHP, 3);

        // Facing up (z = 0), a guarded hit from above is blocked and costs a third of the damage.
        lich.SetDefense(true);
        // Thirty frames let the guard come up. 37.5 - 7.5 defense = 30, and 0.33 of that, 9.9,
        // gets through the guard.
        Engine.Step(30);
        Assert.Equal(AttackListener.AttackResultType.Blocked, lich.ApplyDamage(Hit(37.5f, new Vector2(0, 3))));
        Assert.Equal(857.5f - 30f * 0.33f, lich.currentHP, 3);

        // From behind the guard does not hold.
        Assert.Equal(AttackListener.AttackResultType.Valid, lich.ApplyDamage(Hit(37.5f, new Vector2(0, -3))));
        // The hit from below takes the full 30.
        Assert.Equal(857.5f - 30f * 0.33f - 30f, lich.currentHP, 3);

        lich.SetDefense(false);
        lich.AddEffect("StrongWill");
        // With StrongWill the lethal hit leaves 1 HP, and the second one kills, so the effect
        // saves only once.
        lich.ApplyDamage(Hit(5000f, new Vector2(0, 3)));
        Assert.Equal(1f, lich.currentHP);
        lich.ApplyDamage(Hit(5000f, new Vector2(0, 3)));
        Assert.True(lich.dead);
        // The death drops 60 Gold, the scaled gold value.
        Assert.Equal(60, Object.FindObjectsOfType<Gold>().Length);
    }

    [Fact]
    public void ABlockedLethalHitIsSurvivedOnceWithStrongWillThenKillsWithNoGuardEffect()
    {
        var girl = StartRun();
        girl.AddEffect("StrongWill");
        InputFeed.Hold(0, "Evade");
        Engine.Step(30);
        // The point lies three units along her up axis, in front of her raised guard.
        var front = (Vector2)(girl.transform.position + girl.transform.up * 3);
        Assert.Equal(AttackListener.AttackResultType.Blocked, girl.ApplyDamage(Hit(5000f, front)));
        Assert.Equal(1f, girl.currentHP);
        girl.ApplyDamage(Hit(5000f, front));
        Assert.True(girl.dead);
        // The count stays at one, from the first, blocked hit.
        Assert.Equal(1, Active<SelfDisable>("defense"));
    }

    static HitTrigger Target(Vector3 at)
    {
        var target = Make<HitTrigger>();
        target.transform.position = at;
        // The box collider and the body let the attack's trigger collider meet the target.
        target.gameObject.AddComponent<BoxCollider2D>();
        target.gameObject.AddComponent<Rigidbody2D>();
        return target;
    }

    [Fact]
    public void AHitTriggerTakesEachAttackOnceOrAgainAfterItsRepeatTime()
    {
        World(1, 0);
        var attack = Make<ProjectileAttackListener>();
        attack.attackName = "basic";
        attack.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        // The skeleton passed to SetProjectile stands at (9, 9), away from the target at the
        // origin.
        attack.SetProjectile(Spawn("skeleton", new Vector3(9, 9, 0)));
        var target = Target(Vector3.zero);
        Engine.Step();
        Assert.True(target.triggered);

        target.Reset();
        // Thirty more frames bring no new hit, so the same attack lands only once.
        Engine.Step(30);
        Assert.False(target.triggered);

        // Enabled again, the listener makes a new attack; a repeating one comes back every 0.5 s.
        attack.repeat = true;
        attack.repeatPerSecond = 2f;
        attack.gameObject.SetActive(false);
        attack.gameObject.SetActive(true);
        Engine.Step();
        Assert.True(target.triggered);
        target.Reset();
        // The 20-frame check comes before the repeat, and the 12 more frames pass it.
        Engine.Step(20);
        Assert.False(target.triggered);
        Engine.Step(12);
        Assert.True(target.triggered);
    }

    [Fact]
    public void AHitScanStopsAtTheFirstWallAndBombsLeaveBlastsWhereTheyGo()
    {
        World(1, 0);
        var shooter = Spawn("skeleton", new Vector3(0, 0, 0));
        var spawner = shooter.GetComponent<ProjectileSpawner>();
        var before = Target(new Vector3(0, 3, 0));
        var behind = Target(new Vector3(0, 7, 0));
        var wall = new GameObject("wall");
        // The Map-layer wall at y 5 lies between the targets at y 3 and y 7, so the beam reaches
        // the first and stops short of the second.
        wall.layer = LayerMask.NameToLayer("Map");
        wall.transform.position = new Vector3(0, 5, 0);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        spawner.SpawnHitScan("beam");
        Assert.True(before.triggered);
        Assert.False(behind.triggered);
        // With the wall gone, later shots reach the farther target.
        Object.Destroy(wall);

        // The line bomber drops a blast every 0.25 s on its way (8 a second) and one where it hits.
        spawner.SpawnProjectileByName("lineBomber");
        Engine.Step(50);
        var blasts = Object.FindObjectsOfType<ProjectileAttackListener>().Where(b => b.name.StartsWith("kaboom")).Select(b => b.transform.position.y).ToList();
        Assert.Equal(2, blasts.Count);
        // The two blasts are about 2 apart along y, one dropped on the way and one where the
        // bomber hit.
        Assert.InRange(blasts.Max() - blasts.Min(), 1.9f, 2.2f);
        Assert.True(behind.triggered);

        spawner.SpawnProjectileByName("bomb");
        var bomb = Object.FindObjectOfType<Bomb>();
        // The bomb is still active after 115 frames and gone by 125, and a blast then stands where
        // it was.
        Engine.Step(115);
        Assert.True(bomb.gameObject.activeSelf);
        Engine.Step(10);
        Assert.False(bomb.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<ProjectileAttackListener>(), b => b.name.StartsWith("kaboom") && b.gameObject.activeSelf && ((Vector2)(b.transform.position - bomb.transform.position)).magnitude < 0.01f);

        // Nothing past the beam's maxDistance, 20, is hit.
        var far = Target(spawner.transform.position + spawner.transform.up * 22);
        spawner.SpawnHitScan("beam");
        Assert.False(far.triggered);
    }

    [Fact]
    public void AnAreaVolleySpreadsItsShotsAroundTheFacing()
    {
        World(1, 0);
        var spawner = Make<ProjectileSpawnerInArea>(null, Spawn("skeleton", Vector3.zero).gameObject);
        spawner.spawnPosition = Make<CircleCollider2D>();
        spawner.spawnPosition.transform.position = new Vector3(5, 5, 0);
        spawner.spawnPosition.isTrigger = true;
        spawner.options = new[] { new ProjectileOption { projectileName = "bomb", shotCount = 3, deltaAngle = 10f } };
        Engine.Step();
        spawner.SpawnProjectileInArea(0);
        // Each bomb's z angle is brought into the range -180 to 180 around 0 and rounded. Three
        // shots 10 degrees apart, centred on the facing, give -10, 0 and 10.
        var angles = Object.FindObjectsOfType<Bomb>().Select(b => Mathf.Round(Mathf.DeltaAngle(0f, b.transform.eulerAngles.z)));
        Assert.Equal(new[] { -10f, 0f, 10f }, angles.OrderBy(a => a));
    }

    [Fact]
    public void AShotWithoutItsOwnBodySticksToWhatItHitsAndGoes()
    {
        World(1, 0);
        var shot = Make<CircleCollider2D>("shot");
        shot.isTrigger = true;
        var attack = shot.gameObject.AddComponent<ProjectileAttackListener>();
        attack.attackName = "basic";
        shot.gameObject.AddComponent<Projectile>().finishEffect = "";
        attack.SetProjectile(Spawn("skeleton", new Vector3(9, 9, 0)));
        var target = Target(Vector3.zero);
        Engine.Step();
        Assert.True(target.triggered);
        // On the hit the shot becomes a child of the target's transform and its object is turned
        // off.
        Assert.Equal(target.transform, shot.transform.parent);
        Assert.False(shot.gameObject.activeSelf);
    }
}
