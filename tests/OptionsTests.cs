/*
 * Cases drive the title and floor scenes with fed input and engine steps, then read the outcome
 * back through UI components, PlayerPrefs, Steam's user stats, the screen and quality settings,
 * the log and audio sources. Language and screen state outlive a scene, so Dispose puts both back.
 * NextStart clears InGameLanguage's static initialized flag so that the next read of its lang acts
 * like a fresh start. The helpers Title, Hint, Effects and Achieved keep the repeated setup and
 * reads in one place.
 */
using System.Linq;
using System.Reflection;
using Candlelight.UI;
using DDDControl;
using DDDUI;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Language, graphics options, achievements and stats, data export, music.
public class OptionsTests : GameTest
{
    // The language and screen outlive a scene: leave them as a first start has them.
    public override void Dispose()
    {
        Engine.Clear();
        Application.systemLanguage = SystemLanguage.English;
        InGameLanguage.ChangeLanguage("En");
        Screen.SetResolution(1920, 1080, true);
        base.Dispose();
    }

    // The language is read once a run: the next read acts as the game's next start.
    static void NextStart()
    {
        // The flag is static and non-public, so reflection sets it, with null as the target
        // because no instance is involved.
        typeof(InGameLanguage).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    // The title scene past its intro, which Cancel skips.
    static void Title()
    {
        Load(0, 2);
        InputFeed.Press(0, "Cancel");
        Engine.Step(2);
    }

    [Fact]
    public void BackslashStepsThroughTheLanguagesAndTheChoiceIsKeptForTheNextStart()
    {
        // The flag is cleared before the system language becomes Korean, so the title's first read
        // takes Korean and shows its word for Start.
        NextStart();
        Application.systemLanguage = SystemLanguage.Korean;
        Title();
        var start = Object.FindObjectsOfType<TextWithLanguages>().First(t => t.textCode == "title_start").GetComponent<Text>();
        Assert.Equal("시작", start.text);

        string[] starts = { "Start", "시작", "Başla", "开始" }, fonts = { "Latin", "Korean", "Latin", "Chinese" };
        string[] languages = { "En", "Ko_KR", "tr_TR", "zh_CN" };
        // From Korean, the four presses give English, Korean, Turkish and Chinese in turn. Each
        // choice is saved under Language and reloads the word, item and dialogue tables, which are
        // compared with a direct CSV load of that language's files.
        for (int i = 0; i < 4; i++)
        {
            Input.Press(KeyCode.Backslash);
            Engine.Step();
            Assert.Equal(starts[i], start.text);
            Assert.Equal(fonts[i], start.font.name);
            Assert.Equal(languages[i], PlayerPrefs.GetString("Language"));
            Assert.Equal(CSVLoader.LoadDictionary<string>("Data/Lang/word_" + languages[i])["dialogueUnskippable"], LangDB.dictionary["dialogueUnskippable"]);
            Assert.Equal(CSVLoader.LoadDictionary<ItemDesciption>("Data/Lang/itemDic_" + languages[i])["sword"].name, ItemDescriptionDB.dictionary["sword"].name);
            Assert.Equal(CSVLoader.LoadList<Dialogue>("Data/Lang/dialogue_" + languages[i])[0].text, DialogueDB.list[0].text);
        }

        Application.systemLanguage = SystemLanguage.English;
        // With the system back in English, a fresh read still gives zh_CN, because the saved
        // choice outranks the system language.
        NextStart();
        Assert.Equal("zh_CN", InGameLanguage.lang);
    }

    [Fact]
    public void OtherSystemsStartInEnglishAndSteamLanguageNamesMapToCodes()
    {
        NextStart();
        Assert.Equal("En", InGameLanguage.lang);

        // Each Steam name maps to a code; german has no mapping, so lang keeps the Korean set just
        // before it.
        InGameLanguage.SteamChangeLangauge("koreana");
        Assert.Equal("Ko_KR", InGameLanguage.lang);
        InGameLanguage.SteamChangeLangauge("german");
        Assert.Equal("Ko_KR", InGameLanguage.lang);
        InGameLanguage.SteamChangeLangauge("schinese");
        Assert.Equal("zh_CN", InGameLanguage.lang);
        InGameLanguage.SteamChangeLangauge("turkish");
        Assert.Equal("tr_TR", InGameLanguage.lang);
        InGameLanguage.SteamChangeLangauge("english");
        Assert.Equal("En", InGameLanguage.lang);
    }

    [Fact]
    public void HintsShowTheKeyboardOrPadGlyphsOfTheirPlayerInEveryLanguage()
    {
        var keyboard = Hint(0);
        InputFeed.Attach(1);
        var pad = Hint(1);
        // Player 1 gets a default pad and player 2 one named as a PlayStation 4 controller, so the
        // three hints cover keyboard, generic pad and PlayStation glyphs.
        InputFeed.Attach(2, "PlayStation 4 Controller");
        var playstation = Hint(2);
        Assert.Equal("<quad class=\"z\"> Select  <quad class=\"s\"> New  <quad class=\"x\"> Back", keyboard.text);
        Assert.Equal("<quad class=\"a\"> Select  <quad class=\"a\"> New  <quad class=\"b\"> Back", pad.text);
        Assert.Equal("[Cross] Select  [Cross] New  [Circle] Back", playstation.text);

        // Changing the language rewrites the hint without another SetDeviceType call, and the
        // keyboard glyph classes stay in place.
        InGameLanguage.ChangeLanguage("Ko_KR");
        Assert.Equal("<quad class=\"z\"> 선택  <quad class=\"s\"> 새로 만들기  <quad class=\"x\"> 뒤로", keyboard.text);
    }

    static HyperText Hint(int player)
    {
        var text = Make<HyperText>("Help");
        text.gameObject.AddComponent<HyperTextHandler>();
        text.gameObject.AddComponent<TextWithLanguages>().textCode = "lobby_profile";
        // One step runs the newly added components before SetDeviceType is called on them.
        Engine.Step();
        text.GetComponent<HyperTextHandler>().SetDeviceType(ReInput.players.GetPlayer(player));
        return text;
    }

    [Fact]
    public void TheTitlesOptionsShowTheSettingsApplyQualityResolutionAndFullScreenAndCancelGoesBack()
    {
        Title();
        var menu = Object.FindObjectOfType<MainMenu>();
        ((Button)menu.selectables[1]).onClick.Invoke();
        // Two steps after the menu's second button is clicked, the menu is hidden and the first
        // quality toggle holds the selection.
        Engine.Step(2);
        var config = Object.FindObjectOfType<GraphicConfig>();
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal(config.qualities[0].gameObject, EventSystem.current.currentSelectedGameObject);
        // Of the three quality toggles only the third, High, starts on. The resolution list begins
        // with the current resolution, with no refresh rate, followed by the offered modes.
        Assert.Equal(new[] { false, false, true }, config.qualities.Select(t => t.isOn));
        Assert.Equal(new[] { "1920 x 1080", "1920 x 1080 60Hz", "1600 x 900 60Hz", "1280 x 720 60Hz" }, config.resolution.options.Select(o => o.text));
        Assert.True(config.fullscreenToggle.isOn);
        Assert.Equal("Medium", config.qualities[1].GetComponentInChildren<Text>().text);

        config.fullscreenToggle.isOn = false;
        Engine.Step(10);
        config.qualities[1].isOn = true;
        // Index 3 picks 1280 x 720 60Hz. The click on the dialog's first Button applies it
        // together with Medium, so level 1 is both current and saved under UnityGraphicsQuality,
        // and the screen turns windowed.
        config.resolution.value = 3;
        config.GetComponentInChildren<Button>().onClick.Invoke();
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("UnityGraphicsQuality"));
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));

        InputFeed.Press(0, "Cancel");
        Engine.Step(2);
        Assert.False(config.gameObject.activeSelf);
        Assert.True(menu.gameObject.activeSelf);
        ((Button)menu.selectables[1]).onClick.Invoke();
        // When the dialog is reopened, the list's first entry shows the 1280 x 720 just applied.
        Assert.Equal("1280 x 720", config.resolution.options[0].text);
    }

    static (bool, bool, bool, RenderingPath) Effects(Camera camera)
    {
        // Returns whether ambient occlusion, antialiasing and bloom are enabled on the camera,
        // plus its rendering path, so one tuple compare checks all four.
        return (camera.GetComponent<ScreenSpaceAmbientOcclusion>().enabled, camera.GetComponent<Antialiasing>().enabled,
            camera.GetComponent<BloomOptimized>().enabled, camera.renderingPath);
    }

    // A start takes the quality saved in its data folder: High where none is saved, Low where Options applied it.
    [Fact]
    public void TheQualityAppliedInOptionsIsTheLevelOfTheNextStart()
    {
        string saved = Application.persistentDataPath;
        Title();
        ((Button)Object.FindObjectOfType<MainMenu>().selectables[1]).onClick.Invoke();
        Engine.Step(2);
        var config = Object.FindObjectOfType<GraphicConfig>();
        config.qualities[0].isOn = true;
        config.GetComponentInChildren<Button>().onClick.Invoke();

        // The unsaved folder comes first and the saved one last, so the camera checked after the
        // loop belongs to the start that applied Low. Each pass clears the engine and loads scene
        // 1 afresh in that folder.
        foreach (var (folder, level) in new[] { (saved + "-other", 2), (saved, 0) })
        {
            Engine.Clear();
            Application.persistentDataPath = folder;
            Load(1, 2);
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }
        Assert.Equal((false, false, false, RenderingPath.Forward), Effects(Camera.main));
    }

    [Fact]
    public void HighQualityAddsAmbientOcclusionAndLowTurnsEveryEffectOff()
    {
        // Called before any scene exists, SetQuality logs that no CameraQuality was found, yet the
        // quality level still becomes 1.
        CameraQuality.SetQuality(null, true, 1);
        Assert.Contains("CameraQuality Instance Not Found", log.ToString());
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        Load(1, 2);
        var camera = Camera.main;
        CameraQuality.SetQuality(null, true, 2);
        // High turns every effect on and switches to deferred shading; Low turns all three off and
        // goes back to forward rendering.
        Assert.Equal((true, true, true, RenderingPath.DeferredShading), Effects(camera));
        CameraQuality.SetQuality(null, true, 0);
        Assert.Equal((false, false, false, RenderingPath.Forward), Effects(camera));
    }

    [Fact]
    public void TheEndOfARunAndDeathsByTheLichUnlockTheirAchievements()
    {
        Load(1, 72);
        var player = Object.FindObjectOfType<PlayerControl>().GetComponent<Stats>();
        // The run's state is set before FinalAchievementEvent is made: no skills, 3001 gold for
        // the first player, and two kills, both with the sword.
        PlayerManager.GetPlayer(0).profile.skills.Clear();
        PlayerStatus.instance.playerGolds[0] = 3001;
        PlayerStatus.instance.progress.AddKill("sword");
        PlayerStatus.instance.progress.AddKill("sword");
        Make<FinalAchievementEvent>();

        var lich = Make<Stats>("lich");
        lich.monsterName = "lich";
        lich.useDefaultHPBar = false;
        lich.gameObject.AddComponent<Rigidbody2D>();
        lich.gameObject.AddComponent<Animator>();
        // The lich gets a Rigidbody2D, an Animator and an Actor alongside its Stats, and one step
        // runs them before it lands a 1000-damage hit on the player.
        lich.gameObject.AddComponent<Actor>();
        Engine.Step();
        player.ApplyDamage(new AttackData { attacker = lich, damage = 1000f, damageMultiplier = 1f, attackPosition = new Vector2(0, 1) });
        Engine.Step();

        foreach (var key in new[] { "win_solo", "hardcore", "moregold", "likerogue", "oneweapon", "lichdie", "pacifist", "lichteamkill" })
            Assert.True(Achieved(key), key);
        // collector and win_2p stay unset after the same run.
        Assert.False(Achieved("collector"));
        Assert.False(Achieved("win_2p"));
    }

    static bool Achieved(string key)
    {
        // GetAchievement reports the state through its out parameter, and that value is what gets
        // returned.
        SteamUserStats.GetAchievement(key, out bool achieved);
        return achieved;
    }

    [Fact]
    public void AnAchievementIsSetOnceStatsAddUpAndTheDebugPeekFlushesProfiles()
    {
        var peek = Make<InGameDataPeek>();
        peek.AddAchievement();
        peek.AddAchievement();
        Assert.True(Achieved("moregold"));
        // The second AddAchievement finds moregold already set, so Set Achievement appears in the
        // log only once.
        Assert.Equal(1, log.ToString().Split('\n').Count(l => l.Trim() == "Set Achievement"));
        Assert.Contains("GetAchievement returned true", log.ToString());

        // AddStats returns the running total, 1 after the default add and then 1 + 3 = 4; SetStats
        // then overwrites it with 10.
        Assert.Equal(1, Achievement.AddStats("kills"));
        Assert.Equal(4, Achievement.AddStats("kills", 3));
        Achievement.SetStats("kills", 10);
        SteamUserStats.GetStat("kills", out int kills);
        Assert.Equal(10, kills);

        // Resetting clears both the achievement and the kills stat, which goes back to 0.
        peek.ResetAchievement();
        Assert.False(Achieved("moregold"));
        SteamUserStats.GetStat("kills", out kills);
        Assert.Equal(0, kills);

        ProfileManager.profiles.Add(new Profile("Ann") { skills = { "StrongWill" }, achievements = { { "dungeon", 1 } } });
        peek.ShowProfiles();
        Assert.Contains("\"StrongWill\"", log.ToString());
        // ShowProfiles logs the profiles with their skills, but the copy FlushProfiles writes
        // under Profiles keeps the name Ann and drops StrongWill.
        peek.FlushProfiles();
        Assert.DoesNotContain("StrongWill", PlayerPrefs.GetString("Profiles"));
        Assert.Contains("\"Ann\"", PlayerPrefs.GetString("Profiles"));
    }

    [Fact]
    public void TheDebugExportsPrintTheWeaponSheetAndTheEnglishWordTable()
    {
        // Korean is set first so that the export's switch back to En can be seen.
        InGameLanguage.ChangeLanguage("Ko_KR");
        Make<CSVTest>();
        Engine.Step();
        // CSVTest logs the weapon table on its first step, and the log must contain ToCSV of
        // WeaponDB exactly.
        Assert.Contains(CSVLoader.ToCSV<WeaponData>(WeaponDB.dictionary), log.ToString());

        Make<CsvJsonConvert>().Convert();
        Assert.Equal("En", InGameLanguage.lang);
        Assert.Contains("title_start,Start", log.ToString());
    }

    [Fact]
    public void TheFloorsMusicPlaysAndCanBePlayedOnceSpedUpFadedAndStopped()
    {
        Load(1, 2);
        var source = MusicManager.instance.GetComponent<AudioSource>();
        Assert.Equal(("tutorial", true, true), (source.clip.name, source.loop, source.isPlaying));

        // PlayOnce swaps in the dungeon clip without looping, and SetPlaySpeed sets the pitch.
        MusicManager.PlayOnce("dungeon");
        MusicManager.SetPlaySpeed(1.5f);
        Assert.Equal(("dungeon", false, 1.5f), (source.clip.name, source.loop, source.pitch));

        MusicManager.FadeOutMusic();
        Engine.Step(60);
        Assert.InRange(source.volume, 0.1f, 0.9f);
        Assert.True(source.isPlaying);
        // The fade has not finished after 60 steps; by 121 steps the source has stopped and its
        // volume is back at 0.5.
        Engine.Step(61);
        Assert.Equal((false, 0.5f), (source.isPlaying, source.volume));

        MusicManager.SetMusic("ice");
        Assert.Equal(("ice", true, true), (source.clip.name, source.loop, source.isPlaying));
        MusicManager.StopMusic();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void TheTitlePlaysItsFirstClipOnceThenLoopsTheSecondAndTheEndingPlaysByName()
    {
        // Shortening the Title clip to one second lets 60 steps reach its end, after which
        // TitleLoop plays and loops.
        Resources.Load<AudioClip>("Music/Title").length = 1f;
        Load(0, 2);
        var source = Object.FindObjectOfType<TitleMusicManager>().GetComponent<AudioSource>();
        Assert.Equal(("Title", false), (source.clip.name, source.loop));
        Engine.Step(60);
        Assert.Equal(("TitleLoop", true, true), (source.clip.name, source.loop, source.isPlaying));

        Engine.Clear();
        Make<Camera>("Main Camera").gameObject.tag = "MainCamera";
        var ending = Make<AudioSource>("Ending").gameObject.AddComponent<EndingMusicManager>();
        // The ending manager is built by hand in a cleared scene that holds only a tagged main
        // camera, with its Ending and Credits clips loaded from Music.
        ending.clips = new[] { "Ending", "Credits" }.Select(n => new MusicClip { name = n, clip = Resources.Load<AudioClip>("Music/" + n) }).ToArray();
        ending.initialClip = "Ending";
        Engine.Step();
        Assert.Equal(("Ending", true), (ending.GetComponent<AudioSource>().clip.name, ending.GetComponent<AudioSource>().loop));
        // initialClip plays looping on the first step, while Play by name plays Credits once.
        ending.Play("Credits");
        Assert.Equal(("Credits", false), (ending.GetComponent<AudioSource>().clip.name, ending.GetComponent<AudioSource>().loop));
    }
}
