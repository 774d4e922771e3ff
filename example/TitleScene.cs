// Builds the title scene (index 0): camera, menu, the lobby's four player slots, the countdown, the mannequins,
// the graphics options and the intro.
using Candlelight.UI;
using DDDControl;
using DDDUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class TitleScene
{
    // The mannequins' weapons, by slot; a player starts the game with the weapon of the mannequin chosen.
    public static readonly string[] Weapons = { "sword", "dagger", "hammer", "sword" };

    public static void Build()
    {
        // The mannequins come first: their weapons read the item names, which loads the language before any label listens.
        var mannequins = Node("MannequinList", null, 0, 0, 10).AddComponent<MannequinList>();
        for (int i = 0; i < 4; i++) Mannequin(mannequins.transform, i);

        var camera = Node("Main Camera", null, 0, 1, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var lobbyCamera = Node("PlayerListCamera", null, 0, 1, 5).AddComponent<Camera>();
        lobbyCamera.enabled = false;

        Node("PlayerManager", null).AddComponent<PlayerManager>();
        Node("LangTest", null).AddComponent<LangTest>();
        var music = Node("TitleMusicManager", null);
        music.AddComponent<AudioSource>();
        var titleMusic = music.AddComponent<TitleMusicManager>();
        titleMusic.clips = new[] { Clip("Title"), Clip("TitleLoop") };
        titleMusic.initialClip = "Title";
        titleMusic.secondClip = "TitleLoop";

        var events = Node("EventSystem", null);
        events.AddComponent<EventSystem>();
        events.AddComponent<GameInputModule>();

        var canvas = Node("Canvas", null);
        canvas.AddComponent<Canvas>();
        var menu = Node("MainMenu", canvas.transform).AddComponent<MainMenu>();
        string[] labels = { "title_start", "title_options", null, null, "title_quit" };
        menu.selectables = new Selectable[5];
        for (int i = 0; i < 5; i++)
        {
            var button = Node("Button" + i, menu.transform, 0, 2 - i).AddComponent<Button>();
            int index = i;
            button.onClick.AddListener(() => menu.ButtonListener(index));
            if (labels[i] != null) Label(button.transform, "Label", 0, 0, labels[i]);
            // Buttons 2 and 3 have no job: kept in the menu, out of its navigation.
            else button.gameObject.SetActive(false);
            menu.selectables[i] = button;
        }
        menu.playerListCamera = lobbyCamera;
        menu.playerList = PlayerList(canvas.transform);

        // Options shows the graphics panel in the menu's place; Cancel puts the menu back.
        var options = Options(canvas.transform);
        var back = options.GetComponent<WaitForSkip>();
        ((Button)menu.selectables[1]).onClick.AddListener(() =>
        {
            back.enabled = true;
            options.SetActive(true);
            menu.gameObject.SetActive(false);
        });
        back.ToDo.AddListener(() =>
        {
            options.SetActive(false);
            menu.gameObject.SetActive(true);
        });

        // The menu waits for the intro, which a return from the game skips.
        menu.gameObject.SetActive(false);
        Intro(canvas.transform, menu.gameObject, titleMusic);
    }

    // The first start's intro over a black screen: its lines with the speaker's image, skipped by Cancel (the
    // title music then goes on to its loop). The menu shows as it fades.
    static void Intro(Transform canvas, GameObject menu, TitleMusicManager music)
    {
        var go = Node("Intro", canvas);
        go.AddComponent<Image>().color = Color.black;
        var intro = go.AddComponent<ImageCutscene>();
        intro.playOnlyInFirstScene = true;
        intro.dialogueKey = "intro";
        intro.images = new[] { new ImageCutscene.ImagePair { name = "Girl", image = Resources.Load<Sprite>("Images/Girl") } };
        intro.dialogueImage = Node("Speaker", go.transform, 0, 1).AddComponent<Image>();
        intro.dialogueText = Label(go.transform, "Line", 0, -1);
        intro.AfterCutscene.AddListener(() => menu.SetActive(true));
        intro.AfterSkip.AddListener(music.PlaySecondMusic);
        intro.AfterCutsceneEnd.AddListener(() => go.SetActive(false));
    }

    // The graphics options, hidden at first: quality toggles (low, medium, high), resolution, full screen and Apply.
    static GameObject Options(Transform canvas)
    {
        var go = Hidden("Options", canvas);
        var config = go.AddComponent<GraphicConfig>();
        Label(go.transform, "Quality", 0, 2, "graphic_quality");
        string[] qualities = { "graphic_low", "graphic_medium", "graphic_high" };
        config.qualities = new Toggle[3];
        for (int i = 0; i < 3; i++) config.qualities[i] = Labelled<Toggle>(go.transform, "Quality" + i, i - 1, 1, qualities[i]);
        config.qualities[0].onValueChanged.AddListener(config.SetLowQuality);
        config.qualities[1].onValueChanged.AddListener(config.SetMediumQuality);
        config.qualities[2].onValueChanged.AddListener(config.SetHighQuality);
        config.resolution = Node("Resolution", go.transform).AddComponent<Dropdown>();
        config.resolution.onValueChanged.AddListener(config.SetResoultion);
        Label(go.transform, "ResolutionLabel", -2, 0, "graphic_resolution");
        config.fullscreenToggle = Labelled<Toggle>(go.transform, "FullScreen", 0, -1, "graphic_fullscreen");
        config.fullscreenToggle.onValueChanged.AddListener(config.SetScreenMode);
        Labelled<Button>(go.transform, "Apply", 0, -2, "graphic_apply").onClick.AddListener(config.Apply);
        // The menu selects its own first button when it shows again.
        var select = go.AddComponent<SelectOnEnable>();
        select.toSelect = config.qualities[0];
        select.autoReselect = false;
        go.AddComponent<WaitForSkip>();
        return go;
    }

    // A selectable with a label from the LangDB.
    static T Labelled<T>(Transform parent, string name, float x, float y, string key) where T : Selectable
    {
        var selectable = Node(name, parent, x, y).AddComponent<T>();
        Label(selectable.transform, "Label", 0, 0, key);
        return selectable;
    }

    static GameObject PlayerList(Transform canvas)
    {
        var go = Node("PlayerList", canvas);
        go.SetActive(false);
        var list = go.AddComponent<PlayerList>();
        list.pointer = Resources.Load<GameObject>("Prefabs/UI/CharacterPointer");
        list.components = new PlayerListComponent[4];
        for (int i = 0; i < 4; i++) list.components[i] = Slot(go.transform, i);
        var countdown = Node("Countdown", go.transform, 0, 3);
        countdown.AddComponent<Text>();
        list.countdown = countdown.AddComponent<Countdown>();
        countdown.SetActive(false);
        return go;
    }

    // One player's panel: profile select, new profile with its visual keyboard, and ready, all hidden at first.
    static PlayerListComponent Slot(Transform list, int i)
    {
        var slot = Node("Slot" + i, list, i * 4 - 6).AddComponent<PlayerListComponent>();

        var select = Hidden("ProfileSelect", slot.transform).AddComponent<ProfileSelect>();
        select.playerIndex = Label(select.transform, "PlayerIndex", 0, 2);
        select.profileName = Label(select.transform, "ProfileName", 0, 1);
        select.leftArrow = Label(select.transform, "LeftArrow", -1, 1, null, "<").gameObject;
        select.rightArrow = Label(select.transform, "RightArrow", 1, 1, null, ">").gameObject;
        // Shown only once a profile lies that way.
        select.leftArrow.SetActive(false);
        select.rightArrow.SetActive(false);
        select.text = Help(select.transform, "lobby_profile");
        select.availableProfileColor = Color.white;
        select.usedProfileColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        slot.selectProfile = select;

        var newProfile = Hidden("NewProfile", slot.transform).AddComponent<NewProfile>();
        newProfile.profileName = Label(newProfile.transform, "ProfileName", 0, 2);
        newProfile.message = Label(newProfile.transform, "Message", 0, 1.5f);
        newProfile.text = Help(newProfile.transform, null);
        newProfile.cursor = Node("Cursor", newProfile.transform);
        newProfile.cursor.AddComponent<RectTransform>().sizeDelta = new Vector2(23, 23);
        var keyboard = Node("Keyboard", newProfile.transform).AddComponent<VisualKeyboard>();
        var keys = new Selectable[36];
        for (int k = 0; k < 36; k++)
        {
            keys[k] = Key("Key" + k, keyboard.transform, k % 9, k / 9, 20);
            var visual = keys[k].gameObject.AddComponent<VisualKey>();
            visual.letter = Label(keys[k].transform, "Letter", 0, 0);
        }
        newProfile.done = Key("Done", newProfile.transform, 1, 4, 60);
        newProfile.delete = Key("Delete", newProfile.transform, 6, 4, 60);
        Label(newProfile.done.transform, "Label", 0, 0, "lobby_done");
        Label(newProfile.delete.transform, "Label", 0, 0, "lobby_delete");
        // Explicit navigation: rows of 9 keys, the bottom row leads down to Done (left half) or Delete.
        for (int k = 0; k < 36; k++)
        {
            int col = k % 9, row = k / 9;
            if (col > 0) keys[k].selectOnLeft = keys[k - 1];
            if (col < 8) keys[k].selectOnRight = keys[k + 1];
            if (row > 0) keys[k].selectOnUp = keys[k - 9];
            keys[k].selectOnDown = row < 3 ? keys[k + 9] : col < 5 ? newProfile.done : newProfile.delete;
        }
        newProfile.done.selectOnUp = keys[28];
        newProfile.done.selectOnRight = newProfile.delete;
        newProfile.delete.selectOnUp = keys[33];
        newProfile.delete.selectOnLeft = newProfile.done;
        newProfile.focusedButton = keys[0];
        newProfile.cursor.transform.position = keys[0].transform.position;
        slot.newProfile = newProfile;

        var ready = Hidden("Ready", slot.transform).AddComponent<Ready>();
        ready.inputType = Label(ready.transform, "InputType", 0, 2);
        ready.profileName = Label(ready.transform, "ProfileName", 0, 1);
        ready.text = Help(ready.transform, "lobby_ready");
        slot.ready = ready;
        return slot;
    }

    static void Mannequin(Transform list, int i)
    {
        var go = Node("Mannequin" + i, list, i * 2 - 3);
        var model = Node("Model", go.transform);
        model.AddComponent<Animator>();
        Node("Body", model.transform).AddComponent<BodyPlaceholder>();
        var slot = go.AddComponent<ItemSlot>();
        slot.rightHand = Node("RightHand", model.transform, 0.3f, 1).transform;
        slot.leftHand = Node("LeftHand", model.transform, -0.3f, 1).transform;
        Node("Light", go.transform, 0, 3).AddComponent<Light>();
        var mannequin = go.AddComponent<Mannequin>();
        mannequin.number = i;
        mannequin.weapon = Weapons[i];
    }

    static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        var go = Node(name, parent);
        go.SetActive(false);
        return go;
    }

    // A Text; with a LangDB key it shows that entry in the current language.
    static Text Label(Transform parent, string name, float x, float y, string key = null, string text = "")
    {
        var label = Node(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        if (key != null) label.gameObject.AddComponent<TextWithLanguages>().textCode = key;
        return label;
    }

    // The button hints, with the glyphs of the player's device.
    static HyperTextHandler Help(Transform parent, string key)
    {
        var go = Node("Help", parent, 0, -2);
        go.AddComponent<HyperText>();
        var handler = go.AddComponent<HyperTextHandler>();
        if (key != null) go.AddComponent<TextWithLanguages>().textCode = key;
        return handler;
    }

    static Selectable Key(string name, Transform parent, int col, int row, float width)
    {
        var go = Node(name, parent, col * 0.3f - 1.2f, -row * 0.3f);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, 20);
        return go.AddComponent<Selectable>();
    }

    static MusicClip Clip(string name)
    {
        return new MusicClip { name = name, clip = Resources.Load<AudioClip>("Music/" + name) };
    }
}
