// The host: does for a player what the engine does. It builds the scenes, runs the frames at 60 per second,
// feeds the input script read from standard input and prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using DDDUI;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    /// <summary>
    /// Printed after any command that fails to parse.
    /// </summary>
    const string Usage = "commands: press|hold|release P Action, axis P x y, attach N, detach N, key KeyCode, "
        + "focus true|false, frames N, wait S, seed N, screen, # comment (P is 0..3 or sys)";

    // Arguments: [scene index] [--data <dir>]
    static void Main(string[] args)
    {
        // The scene index defaults to 0, the title. "--data" with a value after it sets the save
        // folder. Any other argument, including a final "--data" with nothing after it, is parsed
        // as the scene index, and a later index replaces an earlier one.
        int scene = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = args[++i];
            else scene = int.Parse(args[i]);
        }
        // Each index gets a name and a builder; the index from the command line picks which scene
        // builds first.
        SceneManager.Register(0, "Title", TitleScene.Build);
        SceneManager.Register(1, "Game", GameScene.Build);
        SceneManager.Register(2, "Ending", EndingScene.Build);
        SceneManager.LoadScene(scene);

        string line;
        // Reads one command per line until input ends or the game asks to quit. Blank lines and
        // lines starting with # are skipped without echo. Every other line is echoed with "> "
        // before it runs, so output follows the script.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Words are split on spaces with empty entries dropped, so extra spaces are fine. A
            // missing word throws IndexOutOfRangeException, a bad number FormatException and an
            // unknown KeyCode ArgumentException; these print the usage and reading goes on, while
            // any other exception leaves Main.
            try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line + "\n" + Usage);
            }
        }
        // Tells whether the run ended by quitting or by running out of input.
        Console.WriteLine(Application.quitRequested ? "Application quit" : "end of input");
    }

    static void Run(string[] w)
    {
        // An unknown first word throws FormatException, which Main turns into the usage message.
        switch (w[0])
        {
            case "press": InputFeed.Press(PlayerId(w[1]), w[2]); break;
            case "hold": InputFeed.Hold(PlayerId(w[1]), w[2]); break;
            case "release": InputFeed.Release(PlayerId(w[1]), w[2]); break;
            case "axis":
                // Both axes are set for the same player in one command: "axis 0 1 0" gives player
                // 0 Horizontal 1 and Vertical 0.
                InputFeed.SetAxis(PlayerId(w[1]), "Horizontal", Number(w[2]));
                InputFeed.SetAxis(PlayerId(w[1]), "Vertical", Number(w[3]));
                break;
            case "attach": InputFeed.Attach(int.Parse(w[1])); break;
            case "detach": InputFeed.Detach(int.Parse(w[1])); break;
            // Enum.Parse matches the KeyCode name case-sensitively, so "key Escape" works but "key
            // escape" prints the usage.
            case "key": Input.Press(Enum.Parse<KeyCode>(w[1])); break;
            case "focus": Engine.ApplicationFocus(bool.Parse(w[1])); break;
            case "frames": Frames(int.Parse(w[1])); break;
            // Converts seconds to frames at 60 per second: "wait 1.5" runs 90 frames, and "wait
            // 0.01" rounds 0.6 up to 1 frame.
            case "wait": Frames((int)Math.Round(Number(w[1]) * 60)); break;
            // Sets the seed of UnityEngine.Random for everything that follows in the script.
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
            case "screen": Screen(); break;
            default: throw new FormatException();
        }
    }

    /// <summary>
    /// "sys" maps to the input feed's system player; any other value must parse as a player number.
    /// </summary>
    static int PlayerId(string p) => p == "sys" ? InputFeed.SystemPlayerId : int.Parse(p);
    /// <summary>
    /// Invariant culture, so a decimal point is read the same way under any locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(int n)
    {
        // Stops stepping as soon as a quit is requested, even partway through the count; a zero or
        // negative count steps nothing.
        for (int i = 0; i < n && !Application.quitRequested; i++) Engine.Step();
    }

    // What a player would see: the scene, the selected UI object, the UI texts and the objects that matter.
    static void Screen()
    {
        // The header gives the active scene's name and the engine time to two decimals.
        Console.WriteLine("--- screen: scene " + SceneManager.GetActiveScene().name + ", " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
        var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        Console.WriteLine("selected: " + (selected != null ? PathOf(selected.transform) : "none"));
        // Only enabled, non-empty texts under a Canvas are listed, each with its colour unless
        // that colour is white.
        foreach (var text in Object.FindObjectsOfType<Text>())
            if (text.enabled && !string.IsNullOrEmpty(text.text) && text.GetComponentInParent<Canvas>() != null)
                Console.WriteLine("text " + PathOf(text.transform) + " \"" + text.text + "\"" + Colour(text.color) + " at " + At(text.transform.position));
        foreach (var config in Object.FindObjectsOfType<GraphicConfig>())
            Console.WriteLine("resolution options: " + string.Join(", ", config.resolution.options.Select((o, i) => i == config.resolution.value ? "[" + o.text + "]" : o.text))
                + "; quality level " + QualitySettings.GetQualityLevel() + ", screen " + UnityEngine.Screen.width + " x " + UnityEngine.Screen.height
                + (UnityEngine.Screen.fullScreen ? " full screen" : " windowed"));
        foreach (var keyboard in Object.FindObjectsOfType<NewProfile>())
            Console.WriteLine("keyboard focus " + PathOf(keyboard.focusedButton.transform));
        // Only root objects are listed, by name and world position.
        foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            Console.WriteLine("object " + root.name + " at " + At(root.position));
        foreach (var m in Object.FindObjectsOfType<Mannequin>())
        {
            var light = m.GetComponentInChildren<Light>();
            // A mannequin counts as animating when its Animator speed is above zero.
            Console.WriteLine("mannequin " + m.number + " (" + m.weapon + "): light " + (light.enabled ? "on" : "off")
                + ", " + (m.GetComponentInChildren<Animator>().speed > 0 ? "animating" : "still"));
        }
        foreach (var p in Object.FindObjectsOfType<CharacterPointer>())
            Console.WriteLine("pointer of " + (p.player.playerIndex + 1) + "P on mannequin " + p.currentPointed + (p.isSelected ? ", selected" : ""));
        foreach (var s in Object.FindObjectsOfType<Stats>())
            Console.WriteLine("character " + s.name + " at " + At(s.transform.position) + " HP " + s.currentHP + Player(s));
        foreach (var hud in Object.FindObjectsOfType<PlayerHUD>())
            Console.WriteLine("hud " + hud.name + ": colour" + Colour(hud.playerColor.color) + ", HP bar " + Percent(hud.HPBar.transform.localScale.x)
                + ", potions " + hud.potions.GetComponentsInChildren<Image>().Count(i => i.color.Equals(Color.white)) + "/3"
                + ", accessory " + (hud.accessory.sprite != null ? hud.accessory.sprite.name : "none") + ", medals " + (hud.medal.gameObject.activeSelf ? hud.medal.text : "0"));
        foreach (var bar in Object.FindObjectsOfType<HPBar>())
            Console.WriteLine("HP bar at " + At(((RectTransform)bar.transform).anchoredPosition) + " " + Percent(bar.bar.localScale.x));
        foreach (var bar in Object.FindObjectsOfType<StaminaBar>())
            Console.WriteLine("stamina bar at " + At(((RectTransform)bar.transform).anchoredPosition) + " " + Percent(bar.bar.localScale.x));
        foreach (var ring in Object.FindObjectsOfType<ItemRing>())
            Console.WriteLine("item ring of " + ring.target.name + " turned " + Angle(ring.transform.GetChild(1).eulerAngles.z) + ", " + ring.GetComponentsInChildren<ItemRingComponent>().Length + " items");
        foreach (var result in Object.FindObjectsOfType<GameResult>())
            Console.WriteLine("result stages: " + string.Join(", ", result.stageIcons.Select(i => i.transform.childCount > 0 ? "cross" : i.color.Equals(Color.white) ? i.sprite.name : "-")));
        foreach (var meter in Object.FindObjectsOfType<KarmaMeter>())
            Console.WriteLine("karma meter filled " + Percent(meter.mask.sizeDelta.y / 60f) + ", life tokens " + KarmaManager.lifeToken);
        foreach (var music in Object.FindObjectsOfType<EndingMusicManager>())
            Console.WriteLine("music " + music.GetComponent<AudioSource>().clip?.name + (music.GetComponent<AudioSource>().isPlaying ? " playing" : ""));
        foreach (var cutscene in Object.FindObjectsOfType<ImageCutscene>())
            Console.WriteLine("image cutscene " + cutscene.name + ": image " + (cutscene.dialogueImage.sprite != null ? cutscene.dialogueImage.sprite.name : "none"));
        // Printed only in a scene with a FloorManager. The rooms are the RoomComponents under the
        // dungeon maker, and the music comes from MusicManager.instance.
        if (FloorManager.instance != null)
            Console.WriteLine("floor " + FloorManager.instance.FloorNum + " " + FloorManager.instance.currentFloorName + ": rooms "
                + string.Join(", ", FloorManager.instance.dungeonMaker.GetComponentsInChildren<RoomComponent>().Select(r => r.name + " " + At(r.transform.position)))
                + ", music " + MusicManager.instance.GetComponent<AudioSource>().clip?.name + (MusicManager.instance.GetComponent<AudioSource>().isPlaying ? " playing" : ""));
        Console.WriteLine("---");
    }

    // A player's character: facing, stamina, weapon models in hand, body model and colour ring.
    static string Player(Stats s)
    {
        var slot = s.GetComponent<ItemSlot>();
        // Characters without an ItemSlot or an inventory get no extra detail, so only characters
        // that carry items get the longer line.
        if (slot == null || slot.inventory == null) return "";
        // The ring colour is added only when the ring exists and is active in the hierarchy.
        var ring = s.GetComponentInChildren<PlayerColor>();
        return ", facing " + Angle(s.transform.eulerAngles.z) + ", stamina " + Math.Round(s.currentStamina) + ", hands " + Model(slot.rightHand) + "/" + Model(slot.leftHand)
            + ", body " + Model(s.GetComponentInChildren<BodyPlaceholder>().transform) + ", inventory " + string.Join(" ", slot.inventory.Items.Select(w => w.key))
            + ", potions " + slot.inventory.potionCount + (ring != null && ring.gameObject.activeInHierarchy ? ", ring" + Colour(ring.GetComponent<Renderer>().material.color) : "");
    }

    /// <summary>
    /// Names the first model held by a hand, or "-" when the hand is empty.
    /// </summary>
    static string Model(Transform hand) => hand.childCount > 0 ? hand.GetChild(0).name : "-";

    /// <summary>
    /// Normalises to the range 0 to 360 before rounding: -90 becomes 270, and 359.6 rounds to 360.
    /// </summary>
    static string Angle(float a) => Math.Round((a % 360 + 360) % 360) + "°";

    /// <summary>
    /// 0.456 prints as 46%.
    /// </summary>
    static string Percent(float f) => Math.Round(f * 100) + "%";

    /// <summary>
    /// Builds the root-first path by recursion, for example Canvas/MainMenu/Button0.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>
    /// Up to two decimals with trailing zeros dropped, so (1.5, 0, -30) prints as "(1.5, 0, -30)".
    /// Vector2 arguments such as anchoredPosition convert to Vector3 with z set to 0.
    /// </summary>
    static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);

    static string Colour(Color c)
    {
        // Any white, whatever its alpha, prints nothing.
        if (c.r == 1f && c.g == 1f && c.b == 1f) return "";
        // Channels are truncated, not rounded: 0.5 gives 127, written as 7F.
        return string.Format(" #{0:X2}{1:X2}{2:X2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255));
    }
}
