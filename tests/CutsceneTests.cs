/*
 * Drives cutscenes through the engine frame by frame. A test builds a four-state, animator-driven
 * CutsceneEvent from the small Step, State and Go helpers and marks its TriggerObject. It then
 * feeds input through InputFeed and checks the pause flag, camera rig, curtains, music and the
 * textboxes under CutsceneCanvas. The title's ImageCutscene is checked by counting calls to its
 * three UnityEvents, and the pause screen through Time.timeScale and the active scene. Each test
 * builds its scene with Load or Make first, since GameTest clears the engine around every test.
 */
using System.Collections.Generic;
using System.Linq;
using DDDControl;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static CutsceneElement.Action;

// Cutscenes and the pause screen in the host's game scene, and the rules they rest on:
// typing jumps over tags, the dialogue is picked by key.
public class CutsceneTests : GameTest
{
    /// <summary>
    /// Builds one cutscene action. message carries the action's argument, such as a music clip
    /// name, a dialogue key or an animation trigger, and stays null for actions that take none.
    /// </summary>
    static CutsceneElement Step(CutsceneElement.Action action, string message = null)
    {
        return new CutsceneElement { action = action, message = message };
    }

    /// <summary>
    /// Wraps the action lists in a CutsceneBehaviour attached to a named state. OnUpdate is always
    /// an empty array, so no state here runs per-frame actions. onExit is params, so most states
    /// can leave it out.
    /// </summary>
    static AnimatorControllerData.State State(string name, CutsceneElement[] onEnter, params CutsceneElement[] onExit)
    {
        var steps = ScriptableObject.CreateInstance<CutsceneBehaviour>();
        steps.OnEnter = onEnter;
        steps.OnUpdate = new CutsceneElement[0];
        steps.OnExit = onExit;
        return new AnimatorControllerData.State { name = name, behaviours = { steps } };
    }

    /// <summary>
    /// A transition taken when the named trigger parameter fires; every trigger used here is also
    /// declared in the controller's parameters.
    /// </summary>
    static AnimatorControllerData.Transition Go(string from, string to, string trigger)
    {
        return new AnimatorControllerData.Transition { from = from, to = to, parameter = trigger };
    }

    // The girl meets the lich: the cutscene waits for its trigger, talks, and ends on "next" or on "skip".
    CutsceneEvent Cutscene(string dialogueKey, out TriggerObject trigger, out Actor lich)
    {
        // The lich gets its own animator with a roar parameter, so the end state's
        // SetAnimationTrigger has something to set, and the first test reads it back.
        var lichAnim = Make<Animator>("Lich");
        lichAnim.controller = new AnimatorControllerData { parameters = { new AnimatorControllerData.Parameter { name = "roar" } } };
        lich = lichAnim.gameObject.AddComponent<Actor>();
        // The head transform below sits one unit above this, at (3,2,0), and the lich's textbox is
        // expected there.
        lich.transform.position = new Vector3(3, 1, 0);

        // Flow: wait idles until start, talk runs the setup actions and the dialogue, then next
        // leads to end and skip leads to skipped. Both branches finish with SetTrigger, which the
        // tests check through cutscene.triggered. ClearDialogue runs on leaving talk, whichever
        // branch is taken.
        var anim = Make<Animator>("Cutscene");
        anim.controller = new AnimatorControllerData
        {
            parameters = { new AnimatorControllerData.Parameter { name = "start" }, new AnimatorControllerData.Parameter { name = "next" }, new AnimatorControllerData.Parameter { name = "skip" } },
            states =
            {
                State("wait", new CutsceneElement[0]),
                State("talk", new[] { Step(PullCamera), Step(FreezeAllCharacter), Step(SetSkippable), Step(StartMusic, "ice"), Step(ShowDialogue, dialogueKey) }, Step(ClearDialogue)),
                State("end", new[] { Step(SetAnimationTrigger, "roar"), Step(ReturnCamera), Step(DefrostAllCharacter), Step(FadeOutMusic), Step(SetTrigger) }),
                State("skipped", new[] { Step(StopMusic), Step(ReturnCamera), Step(DefrostAllCharacter), Step(SetTrigger) })
            },
            transitions = { Go("wait", "talk", "start"), Go("talk", "end", "next"), Go("talk", "skipped", "skip") }
        };
        var cutscene = anim.gameObject.AddComponent<CutsceneEvent>();
        trigger = Make<TriggerObject>();
        // The tests start the cutscene by marking this trigger.
        cutscene.triggers.Add(trigger);
        cutscene.cameraPosition = new GameObject("shot").transform;
        // The first test asserts that the camera rig lands exactly on this point.
        cutscene.cameraPosition.position = new Vector3(2, 1, 0);
        var head = new GameObject("head").transform;
        head.position = new Vector3(3, 2, 0);
        // The girl is found through the scene's PlayerControl, so the game scene must already be
        // loaded. Only the lich gets a textboxPosition, and the girl's box is expected at her own
        // position.
        cutscene.characters = new[]
        {
            new CutsceneEvent.CharacterInCutscene { name = "Girl", character = Object.FindObjectOfType<PlayerControl>().GetComponent<Actor>() },
            new CutsceneEvent.CharacterInCutscene { name = "Lich", character = lich, textboxPosition = head }
        };
        return cutscene;
    }

    static Textbox[] Boxes()
    {
        // Passing true includes inactive boxes, so Single and Empty count hidden boxes too.
        return CutsceneCanvas.instance.GetComponentsInChildren<Textbox>(true);
    }

    [Fact]
    public void CutscenePullsTheCameraTalksLineByLineAndFreesTheCharacters()
    {
        // The five frames before the trigger show that a waiting cutscene does not pause the game.
        Load(1, 30);
        var cutscene = Cutscene("meetLich", out var trigger, out var lich);
        var lines = DialogueDB.list.Where(d => d.key == "meetLich").ToArray();
        var rig = Object.FindObjectOfType<CameraFollowPlayer>();
        var music = MusicManager.instance.GetComponent<AudioSource>();
        Engine.Step(5);
        Assert.False(Pause.isGamePaused);

        trigger.triggered = true;
        // Seventy frames let the camera reach its shot and the curtains slide in before the
        // checks.
        Engine.Step(70);
        var canvas = CutsceneCanvas.instance;
        Assert.True(Pause.isGamePaused);
        Assert.False(rig.enabled);
        var off = cutscene.cameraPosition.position - rig.transform.position;
        // Compares the squared distance to zero within six decimals, so the rig must sit on the
        // shot, not just near it.
        Assert.Equal(0f, off.x * off.x + off.y * off.y + off.z * off.z, 6);
        Assert.Equal(-150f, canvas.upperCurtain.anchoredPosition.y);
        Assert.Equal(150f, canvas.lowerCurtain.anchoredPosition.y);
        // The clip name comes from StartMusic's message in the talk state.
        Assert.Equal("ice", music.clip.name);
        Assert.True(canvas.keyText.gameObject.activeSelf);
        // SetSkippable is what brings up the key prompt ending in Skip.
        Assert.EndsWith("Skip", canvas.keyText.text);

        // The lich's box at its head, typing its line a letter at a time; Select shows it whole.
        var box = Boxes().Single();
        string typed = box.text.text;
        // The text must be a non-empty, strict prefix of the first line, which proves typing is
        // under way. typed doubles as the failure message.
        Assert.True(typed.Length > 0 && typed.Length < lines[0].text.Length && lines[0].text.StartsWith(typed), typed);
        // The box is placed at the canvas position of the head transform, (3,2,0), not at the
        // lich's body at (3,1,0).
        Assert.Equal(Camera.main.GetCanvasPosition(new Vector3(3, 2, 0)), ((RectTransform)box.transform).anchoredPosition);
        InputFeed.Press(0, "Select");
        Engine.Step(3);
        Assert.Equal(lines[0].text, box.text.text);
        // After 60 more frames there is still one box, so the first Select only finished the
        // typing and did not move on.
        Engine.Step(60);
        Assert.Single(Boxes());

        // The next Select goes on to the girl's line in a box of her own, at her place.
        InputFeed.Press(0, "Select");
        Engine.Step(120);
        var girl = cutscene.characters[0].character;
        var second = Boxes().Single(b => b != box);
        // A bar in the source line shows as a line break.
        Assert.Equal(lines[1].text.Replace('|', '\n'), second.text.text);
        Assert.Equal(Camera.main.GetCanvasPosition(girl.transform.position), ((RectTransform)second.transform).anchoredPosition);
        Assert.True(Pause.isGamePaused);

        // A Select after the last line ends the dialogue, fires next and runs the end state.
        InputFeed.Press(0, "Select");
        Engine.Step(3);
        Assert.All(Boxes(), b => Assert.False(b.gameObject.activeSelf));
        Assert.False(canvas.keyText.gameObject.activeSelf);
        Assert.False(Pause.isGamePaused);
        // The girl's animator gets cutsceneEnd, and the lich gets roar from the end state's
        // SetAnimationTrigger.
        Assert.True(girl.anim.GetBool("cutsceneEnd"));
        Assert.True(lich.anim.GetBool("roar"));
        Assert.True(cutscene.triggered);
        Assert.True(rig.enabled);
        // After 130 frames the curtains are back at 0 and FadeOutMusic has stopped the track,
        // leaving the volume at 0.5.
        Engine.Step(130);
        Assert.Equal(0f, canvas.upperCurtain.anchoredPosition.y);
        Assert.False(music.isPlaying);
        Assert.Equal(0.5f, music.volume);
    }

    [Fact]
    public void CancelSkipsTheCutsceneButNotOnTheFrameItStarts()
    {
        Load(1, 30);
        var cutscene = Cutscene("meetLich", out var trigger, out _);
        trigger.triggered = true;
        // This Cancel arrives on the frame the cutscene starts and is ignored, so after 70 frames
        // the dialogue is still up.
        InputFeed.Press(0, "Cancel");
        Engine.Step(70);
        Assert.True(Pause.isGamePaused);
        Assert.True(Boxes().Single().gameObject.activeSelf);

        // A later Cancel takes the skip branch. StopMusic stops the track at once, so two frames
        // are enough.
        InputFeed.Press(0, "Cancel");
        Engine.Step(2);
        Assert.False(Pause.isGamePaused);
        Assert.True(cutscene.triggered);
        // The box is hidden, not destroyed, by ClearDialogue on leaving talk.
        Assert.False(Boxes().Single().gameObject.activeSelf);
        Assert.False(MusicManager.instance.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void AnUnknownDialogueKeyShowsNoLineAndGoesOnOnceTheCameraIsThere()
    {
        Load(1, 30);
        // No dialogue row has this key.
        var cutscene = Cutscene("noSuchKey", out var trigger, out _);
        // An entry with no character is passed over, as the end's animation trigger goes to the others.
        cutscene.characters = cutscene.characters.Append(new CutsceneEvent.CharacterInCutscene { name = "Nobody" }).ToArray();
        trigger.triggered = true;
        // Still paused after 50 frames while the camera travels. Twenty frames later the cutscene
        // has ended on its own without ever making a box.
        Engine.Step(50);
        Assert.True(Pause.isGamePaused);
        Engine.Step(20);
        Assert.Empty(Boxes());
        Assert.False(Pause.isGamePaused);
        Assert.True(cutscene.triggered);
    }

    [Fact]
    public void TypingJumpsOverTagsAndBreaksLinesAtBars()
    {
        // Only a PlayerManager and a camera tagged MainCamera are built. The box comes straight
        // from the Textbox resource, without loading a scene.
        Make<PlayerManager>();
        Make<Camera>("Main Camera").gameObject.tag = "MainCamera";
        var box = Object.Instantiate(Resources.Load<GameObject>("Textbox")).GetComponent<Textbox>();
        // Anchoring the box to its own transform keeps its position fixed.
        box.SetPosition(box.transform);
        box.ShowString("a<b>c</b>d|e");
        var seen = new List<string>();
        // Records each distinct text over 30 frames. The expected steps show that the tag pair
        // around c appears in the same step as c, and that the bar becomes a newline step of its
        // own before e.
        for (int i = 0; i < 30; i++, Engine.Step())
            if (seen.LastOrDefault() != box.text.text)
                seen.Add(box.text.text);
        Assert.Equal(new[] { "a", "a<b>c</b>", "a<b>c</b>d", "a<b>c</b>d\n", "a<b>c</b>d\ne" }, seen);
    }

    [Fact]
    public void TheTitlesIntroShowsItsLinesWithTheSpeakersImageAndCancelSkipsItToTheMenu()
    {
        // Loads the title scene, whose intro starts by itself.
        Load(0, 10);
        var cut = Object.FindObjectOfType<ImageCutscene>();
        // FindObjectsOfTypeAll also finds the menu while it is inactive.
        var menu = Resources.FindObjectsOfTypeAll<DDDUI.MainMenu>().Single().gameObject;
        int after = 0, end = 0, skipped = 0;
        cut.AfterCutscene.AddListener(() => after++);
        cut.AfterCutsceneEnd.AddListener(() => end++);
        cut.AfterSkip.AddListener(() => skipped++);
        var lines = DialogueDB.list.Where(d => d.key == "intro").ToArray();

        Assert.Equal(lines[0].text, cut.dialogueText.text);
        Assert.Equal(cut.images[0].image, cut.dialogueImage.sprite);
        // After 300 frames the second intro line is shown, still with the first speaker's image.
        Engine.Step(300);
        Assert.Equal(lines[1].text, cut.dialogueText.text);
        Assert.Equal(cut.images[0].image, cut.dialogueImage.sprite);
        Assert.False(menu.activeSelf);

        // Cancel skips: AfterCutscene and AfterSkip each fire once, AfterCutsceneEnd does not yet
        // fire, and the menu opens.
        InputFeed.Press(0, "Cancel");
        Engine.Step(2);
        Assert.Equal((1, 0, 1), (after, end, skipped));
        Assert.True(menu.activeSelf);
        // A second Cancel lets the skip finish. AfterCutsceneEnd fires once and the cutscene
        // object is deactivated within 100 frames.
        InputFeed.Press(0, "Cancel");
        Engine.Step(100);
        Assert.Equal((1, 1, 1), (after, end, skipped));
        Assert.False(cut.gameObject.activeSelf);
    }

    [Fact]
    public void AnImageCutsceneThatEndedOrSteppedAsideTakesNoLaterCancel()
    {
        Load(0, 10);
        var cut = Object.FindObjectOfType<ImageCutscene>();
        int fired = 0;
        cut.AfterCutscene.AddListener(() => fired++);
        cut.AfterSkip.AddListener(() => fired++);
        // Steps until either the natural end or a skip has fired.
        while (fired == 0)
            Engine.Step();
        // A Cancel after that must not raise AfterSkip, so fired stays at 1.
        InputFeed.Press(0, "Cancel");
        Engine.Step(2);
        Assert.Equal(1, fired);

        // Back from the game, one that steps aside at once fires its events only then.
        Make<SceneLoader>();
        var again = Make<Image>("again").gameObject.AddComponent<ImageCutscene>();
        // playOnlyInFirstScene together with the SceneLoader makes this cutscene step aside at
        // once.
        again.playOnlyInFirstScene = true;
        again.dialogueImage = cut.dialogueImage;
        again.dialogueText = cut.dialogueText;
        again.AfterSkip.AddListener(() => fired++);
        // fired reaching 2 and no more means the later Cancel raised AfterSkip exactly once.
        Engine.Step(2);
        InputFeed.Press(0, "Cancel");
        Engine.Step(2);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void MenuPausesThePlayMenuOrContinueResumesAndMainMenuGoesToTheTitle()
    {
        Load(1, 30);
        var manager = PlayerManager.instance;
        // Menu toggles the pause screen, and the time scale moves between 0 and 1 with it.
        InputFeed.Press(0, "Menu");
        Engine.Step(2);
        Assert.True(Pause.isPauseScreenActive);
        Assert.Equal(0f, Time.timeScale);
        InputFeed.Press(0, "Menu");
        Engine.Step(2);
        Assert.False(Pause.isPauseScreenActive);
        Assert.Equal(1f, Time.timeScale);

        // Losing focus opens the pause screen. Select on the first entry resumes play.
        Engine.ApplicationFocus(false);
        Engine.Step(2);
        Assert.True(Pause.isPauseScreenActive);
        InputFeed.Press(0, "Select");
        Engine.Step(2);
        Assert.False(Pause.isPauseScreenActive);

        InputFeed.Press(0, "Menu");
        Engine.Step(2);
        // One step down the pause menu, then Select, leads to the title.
        InputFeed.SetAxis(0, "Vertical", -1);
        Engine.Step();
        InputFeed.SetAxis(0, "Vertical", 0);
        InputFeed.Press(0, "Select");
        Engine.Step(2);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // Back from the game, the intro steps aside for the menu.
        Assert.NotNull(Object.FindObjectOfType<DDDUI.MainMenu>());
        // Unity's overloaded == makes the destroyed PlayerManager compare equal to null.
        Assert.True(manager == null);
        Assert.Equal(1f, Time.timeScale);

        // On the title, neither Menu nor losing focus opens the pause screen.
        InputFeed.Press(0, "Menu");
        Engine.ApplicationFocus(false);
        Engine.Step(2);
        Assert.False(Pause.isPauseScreenActive);
    }
}
