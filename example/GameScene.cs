/*
 * Builds the game scene by creating each object and setting its fields directly, in one pass of
 * Build. New makes a plain object under an optional parent, and UI adds a RectTransform to it;
 * every HUD, meter, button and game-over part goes through UI. Counts that repeat per player come
 * from PlayerManager.maxPlayers, while the result screen uses a fixed four stages. Several values
 * set here are the ones Program.Screen later reads back, such as the HP bar's x scale, the white
 * potion images and the karma mask's 60-unit height.
 */
using System.Collections.Generic;
using Candlelight.UI;
using DDDControl;
using DDDUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// Scene 1, the game: the run's state, the floor and its dungeon, the spawners, music, camera, light and the HUD.
public static class GameScene
{
    public static void Build()
    {
        // A test player manager for player 0, starting with 50 gold and an empty skill list.
        var test = New("BattleTestPlayerManager").AddComponent<BattleTestPlayerManager>();
        test.playerId = 0;
        test.initialGold = 50;
        test.skills = new List<string>();

        var run = New("PlayerStatus");
        run.AddComponent<GameProgress>();
        // Assigns the title scene's Weapons array itself, so the weapons by slot are the same list
        // in both scenes.
        run.AddComponent<PlayerStatus>().startingWeapons = TitleScene.Weapons;

        var floor = New("FloorManager").AddComponent<FloorManager>();
        floor.dungeonMaker = New("Dungeon").AddComponent<DungeonMaker>();

        // The start room is centred on the origin.
        var spawner = New("PlayerSpawner").AddComponent<PlayerSpawner>();
        // One spawn point per possible player, made as children of the spawner. With i % 2 as the
        // column and integer i / 2 as the row, players 0 to 3 land at (-0.5, -0.5), (0.5, -0.5),
        // (-0.5, 0.5) and (0.5, 0.5).
        spawner.spawnPositions = new Transform[PlayerManager.maxPlayers];
        for (int i = 0; i < PlayerManager.maxPlayers; i++)
        {
            spawner.spawnPositions[i] = New("spawn" + i, spawner.transform).transform;
            spawner.spawnPositions[i].position = new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0);
        }

        var effects = New("EffectSpawner").AddComponent<EffectSpawner>();
        // Reserves effects by name and count: 5 of getGold and 2 of getItem.
        effects.reservation = new[] { Reserve("getGold", 5), Reserve("getItem", 2) };
        New("ItemSpawner").AddComponent<ItemSpawner>().droppedItemPrefab = Resources.Load<GameObject>("Prefabs/DroppedItem");

        var music = New("MusicManager");
        music.AddComponent<AudioSource>();
        var clips = new List<MusicClip>();
        // One clip per name in GameProgress.Stages, each loaded from Music/<stage name>; a name
        // with no asset at that path gets a null clip, as Resources.Load returns null there.
        foreach (var stage in System.Enum.GetNames(typeof(GameProgress.Stages)))
            clips.Add(new MusicClip { name = stage, clip = Resources.Load<AudioClip>("Music/" + stage) });
        music.AddComponent<MusicManager>().clips = clips.ToArray();

        var follow = New("CameraRig").AddComponent<CameraFollowPlayer>();
        follow.maxDist = 0.5f;
        follow.accelerate = 0.05f;
        follow.drag = 0.01f;
        // The camera sits 30 units back along the rig's local z, so moving the rig moves the
        // camera with it.
        var cam = New("Main Camera", follow.transform);
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 0, -30);
        cam.AddComponent<Camera>();
        cam.AddComponent<ScreenSpaceAmbientOcclusion>();
        cam.AddComponent<Antialiasing>();
        cam.AddComponent<BloomOptimized>();
        cam.AddComponent<CameraQuality>();

        var sun = New("Sun");
        sun.transform.rotation = Quaternion.Euler(50, -30, 0);
        sun.AddComponent<Light>();
        sun.AddComponent<LightModifier>();

        var canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        var hud = UI("InGameHUD", canvas.transform).AddComponent<InGameHUD>();
        // One PlayerHUD per possible player, each laid out by PlayerHud from its index.
        hud.huds = new PlayerHUD[PlayerManager.maxPlayers];
        for (int i = 0; i < PlayerManager.maxPlayers; i++)
            hud.huds[i] = PlayerHud(i, hud.transform);

        var karma = UI("KarmaMeter", canvas.transform).AddComponent<KarmaMeter>();
        karma.mask = (RectTransform)UI("mask", karma.transform).transform;
        // The mask starts 60 by 60; Screen reports the meter's fill as the mask's height over 60.
        karma.mask.sizeDelta = new Vector2(60, 60);
        UI("lifeToken", karma.transform).AddComponent<Text>().text = "0";

        BuildGameOver(canvas.transform);

        var events = New("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<GameInputModule>();
    }

    static PlayerHUD PlayerHud(int index, Transform parent)
    {
        var hud = UI("PlayerHUD" + index, parent).AddComponent<PlayerHUD>();
        // HUDs are spaced 480 apart along the bottom: index 0 at x -720, 1 at -240, 2 at 240 and 3
        // at 720, all at y -480.
        hud.transform.localPosition = new Vector3(-720 + 480 * index, -480, 0);
        var t = hud.transform;
        hud.playerColor = UI("color", t).AddComponent<Image>();
        hud.profileName = UI("name", t).AddComponent<Text>();
        var bar = UI("HP", t);
        ((RectTransform)bar.transform).pivot = new Vector2(0, 0.5f);
        bar.AddComponent<Image>().color = Color.red;
        hud.HPBar = bar;
        hud.accessory = UI("accessory", t).AddComponent<Image>();
        hud.gold = UI("gold", t).AddComponent<Text>();
        hud.gold.text = "0";
        hud.medal = UI("medal", t).AddComponent<Text>();
        UI("medalIcon", hud.medal.transform).AddComponent<Image>();
        hud.potions = UI("potions", t).AddComponent<PotionCountDisplay>();
        // Three potion images; Screen counts the white ones out of 3.
        for (int i = 0; i < 3; i++)
            UI("potion" + i, hud.potions.transform).AddComponent<Image>();
        hud.ItemRingPrefab = Resources.Load<GameObject>("ItemRing");
        hud.continueMessage = UI("continueMessage", t);
        hud.continueMessage.AddComponent<HyperText>();
        hud.continueMessage.AddComponent<HyperTextHandler>();
        return hud;
    }

    static void BuildGameOver(Transform canvas)
    {
        // Built inactive, so that GameOver wakes up with its background and result in place.
        var over = UI("GameOver", canvas);
        over.SetActive(false);
        var background = over.AddComponent<Image>();
        background.color = new Color(0, 0, 0, 0.7f);
        over.AddComponent<GameOver>().background = background;

        var resultObject = UI("GameResult", over.transform);
        // The result object stays inactive even after GameOver is switched on at the end.
        resultObject.SetActive(false);
        var result = resultObject.AddComponent<GameResult>();
        result.stageIconSprites = new Sprite[4];
        result.stageIcons = new Image[4];
        // Four stage icons, each paired with the sprite at Images/Stages/<stage name> and starting
        // black. Screen shows a black icon as "-", a white one by its sprite name and one with a
        // child as a cross.
        for (int i = 0; i < 4; i++)
        {
            var stage = ((GameProgress.Stages)i).ToString();
            result.stageIconSprites[i] = Resources.Load<Sprite>("Images/Stages/" + stage);
            result.stageIcons[i] = UI("stage" + i, resultObject.transform).AddComponent<Image>();
            result.stageIcons[i].color = Color.black;
        }
        // The cross is made at the root rather than under the result, gets its RectTransform after
        // creation and starts hidden.
        result.cross = New("cross");
        result.cross.AddComponent<RectTransform>();
        result.cross.AddComponent<Image>();
        result.cross.SetActive(false);
        result.description = UI("description", resultObject.transform).AddComponent<Text>();
        result.continueButton = Button("Continue", "result_continue", resultObject.transform, result.Continue);
        result.retryButton = Button("Retry", "result_retry", resultObject.transform, result.Restart);
        result.exitButton = Button("Main menu", "result_mainMenu", resultObject.transform, result.ToMainMenu);
        over.SetActive(true);
    }

    // A button labelled from the language table by key.
    static Button Button(string name, string key, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var go = UI(name, parent);
        // Stacks buttons downward by the parent's child count, which already includes this button.
        // Under GameResult, after four stage icons and the description, Continue is the 6th child
        // at y -360, Retry the 7th at -420 and Main menu the 8th at -480.
        go.transform.localPosition = new Vector3(0, -60 * parent.childCount, 0);
        var button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        var label = UI("label", go.transform);
        label.AddComponent<Text>();
        label.AddComponent<TextWithLanguages>().textCode = key;
        return button;
    }

    static EffectSpawner.EffectReservation Reserve(string name, int number)
    {
        return new EffectSpawner.EffectReservation { name = name, number = number };
    }

    /// <summary>
    /// SetParent with false keeps the new object's local position, rotation and scale, so a child
    /// starts at its parent's origin.
    /// </summary>
    static GameObject New(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The same as New plus a RectTransform, for everything placed on the canvas.
    /// </summary>
    static GameObject UI(string name, Transform parent)
    {
        var go = New(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }
}
