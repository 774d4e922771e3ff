/*
 * Drives the title scene through simulated input, the way the host builds it. The constructor
 * loads the scene and skips the intro. Each test then gets a fresh menu and player list, because
 * xUnit creates a new instance per test. The helpers turn every input into a fixed number of
 * engine steps, so each assertion sees the effects of the inputs before it. The tests cover the
 * main menu, joining and leaving the lobby, the mannequin pointer, the new-profile keyboard, and
 * the ready countdown that loads the Game scene.
 */
using System.Linq;
using DDDControl;
using DDDUI;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The title scene as the host builds it: the menu, joining the lobby, character and profile select, ready.
public class TitleTests : GameTest
{
    readonly MainMenu menu;
    /// <summary>
    /// The PlayerList component on the menu's playerList object, found once in the constructor.
    /// </summary>
    readonly PlayerList list;

    public TitleTests()
    {
        Load(0, 5);
        // Cancel skips the intro: the menu shows.
        Press(0, "Cancel");
        menu = Object.FindObjectOfType<MainMenu>();
        list = menu.playerList.GetComponent<PlayerList>();
    }

    /// <summary>
    /// One press followed by two engine steps before the next input or assertion.
    /// </summary>
    static void Press(int player, string action)
    {
        InputFeed.Press(player, action);
        Engine.Step(2);
    }

    /// <summary>
    /// Each loop is a separate tap: the axis is held for one step and released for one step. Times
    /// = 4 therefore moves four entries rather than counting as one long hold.
    /// </summary>
    static void Push(int player, string axis, float side, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            InputFeed.SetAxis(player, axis, side);
            Engine.Step();
            InputFeed.SetAxis(player, axis, 0);
            Engine.Step();
        }
    }

    // The keyboard player (1P) enters the lobby from the menu.
    static void EnterLobby()
    {
        Press(0, "Select");
        // Waits 30 steps after the press so the lobby transition has played before the test
        // continues.
        Engine.Step(30);
    }

    static CharacterPointer Pointer(int playerIndex)
    {
        // Single throws unless exactly one pointer belongs to that player index.
        return Object.FindObjectsOfType<CharacterPointer>().Single(p => p.player.playerIndex == playerIndex);
    }

    [Fact]
    public void StartOpensTheLobbyWithTheLastDeviceAndCancelAndExitLeave()
    {
        // The menu opens with its first selectable focused.
        Assert.Equal(menu.selectables[0].gameObject, EventSystem.current.currentSelectedGameObject);
        InputFeed.Attach(3);
        Press(3, "Select");
        Assert.False(menu.gameObject.activeSelf);
        Assert.False(list.gameObject.activeSelf);
        Engine.Step(60);
        Assert.True(list.gameObject.activeSelf);
        // The device that pressed Select becomes the action source of player 0, which shows the
        // lobby takes the last device used.
        Assert.Same(ReInput.players.GetPlayer(3), PlayerManager.GetAction(0));
        Assert.Equal(menu.playerListCamera.transform.position, Camera.main.transform.position);

        // The first Cancel is the pointer's (the player leaves), the next one leaves the empty lobby.
        Press(3, "Cancel");
        Assert.Equal(0, PlayerManager.playerCount);
        Assert.False(menu.gameObject.activeSelf);
        Press(3, "Cancel");
        Assert.True(menu.gameObject.activeSelf);
        Assert.False(list.gameObject.activeSelf);

        // Two downward taps land on selectables[4], whose Select requests the application to quit.
        Push(3, "Vertical", -1, 2);
        Assert.Equal(menu.selectables[4].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.False(Application.quitRequested);
        Press(3, "Select");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AnotherDeviceJoinsOnTheFirstEmptyMannequinAndLeavesByCancelOrDetach()
    {
        EnterLobby();
        Press(0, "Select");
        var mannequins = Object.FindObjectOfType<MannequinList>();
        Assert.False(mannequins.lights[1].enabled);

        InputFeed.Attach(1);
        Press(1, "Use");
        // 1P already took mannequin 0, so the new pointer starts on mannequin 1, whose light turns
        // on and whose animator runs at speed 1.
        Assert.Equal(1, Pointer(1).currentPointed);
        Assert.True(mannequins.lights[1].enabled);
        Assert.Equal(1f, mannequins.mannequins[1].GetComponentInChildren<Animator>().speed);

        Press(1, "Cancel");
        Assert.Null(PlayerManager.GetPlayer(1));
        Assert.DoesNotContain(Object.FindObjectsOfType<CharacterPointer>(), p => p.player.playerIndex == 1);
        Assert.False(mannequins.lights[1].enabled);

        // Pads 1 to 3 join with Menu, so the keyboard and three pads make four players.
        for (int pad = 1; pad <= 3; pad++)
        {
            InputFeed.Attach(pad);
            Press(pad, "Menu");
        }
        Assert.Equal(4, PlayerManager.playerCount);
        // Detaching pad 2 removes both its player and its pointer within one step.
        InputFeed.Detach(2);
        Engine.Step();
        Assert.Equal(3, PlayerManager.playerCount);
        Assert.Equal(3, Object.FindObjectsOfType<CharacterPointer>().Length);
    }

    [Fact]
    public void PointerSkipsTakenMannequinsAndWraps()
    {
        EnterLobby();
        InputFeed.Attach(1);
        Press(1, "Select");
        // 1P moves right to mannequin 1 and takes it.
        Push(0, "Horizontal", 1);
        Press(0, "Select");
        Assert.Equal(LobbyPlayerStatus.Selected, list.lobbyStatus[1]);

        var pointer = Pointer(1);
        // Going right from 0 skips the taken mannequin 1 and stops on 2. Going left skips it again
        // and returns to 0. One more left wraps around to 3, which becomes the character index.
        Push(1, "Horizontal", 1);
        Assert.Equal(2, pointer.currentPointed);
        Push(1, "Horizontal", -1);
        Assert.Equal(0, pointer.currentPointed);
        Push(1, "Horizontal", -1);
        Assert.Equal(3, pointer.currentPointed);
        Assert.Equal(3, pointer.player.characterIndex);
    }

    [Fact]
    public void NewProfileRefusesShortAndTakenNamesAndSavesAValidOne()
    {
        EnterLobby();
        Press(0, "Select");
        var slot = list.components[0];
        // With no saved profiles, the slot reads "Empty" and hides both arrows.
        Assert.Equal("Empty", slot.selectProfile.profileName.text);
        Assert.False(slot.selectProfile.leftArrow.activeSelf || slot.selectProfile.rightArrow.activeSelf);

        Press(0, "Use");
        var keyboard = slot.newProfile;
        Assert.True(keyboard.gameObject.activeSelf);
        // A one-character name is refused with the short-name message in red. One more key makes
        // "A2", which is accepted and written to the Profiles pref.
        Press(0, "Select");
        Push(0, "Vertical", -1, 4);
        Assert.Same(keyboard.done, keyboard.focusedButton);
        Press(0, "Select");
        Assert.Equal(LangDB.dictionary["newProfile_short"], keyboard.message.text);
        Assert.Equal(Color.red, keyboard.message.color);

        Push(0, "Vertical", 1);
        Press(0, "Select");
        Push(0, "Vertical", -1);
        Press(0, "Select");
        Assert.False(keyboard.gameObject.activeSelf);
        Assert.True(slot.selectProfile.gameObject.activeSelf);
        Assert.Equal("A2", slot.selectProfile.profileName.text);
        Assert.Contains("A2", PlayerPrefs.GetString("Profiles"));

        Press(0, "Use");
        var key = keyboard.GetComponentInChildren<VisualKeyboard>().transform.GetChild(1).GetComponent<Selectable>();
        // Nine presses of key child 1 leave eight B's, so the name stops growing at eight
        // characters.
        for (int i = 0; i < 9; i++) keyboard.PressKey(key);
        Assert.Equal("BBBBBBBB", keyboard.profileName.text);
        keyboard.PressKey(keyboard.delete);
        Assert.Equal("BBBBBBB", keyboard.profileName.text);
        // A name already in use is refused with the repetition message, and no second profile is
        // saved.
        keyboard.profileName.text = "A2";
        keyboard.PressKey(keyboard.done);
        Assert.Equal(LangDB.dictionary["newProfile_repetition"], keyboard.message.text);
        Assert.Single(ProfileManager.profiles);
    }

    [Fact]
    public void EveryoneReadyCountsDownAndLoadsTheGameWithTheirProfiles()
    {
        // Saved beforehand so the profile select lists ANN and then BOB.
        ProfileManager.Save(new Profile("ANN"));
        ProfileManager.Save(new Profile("BOB"));
        EnterLobby();
        InputFeed.Attach(1);
        Press(1, "Select");
        Push(1, "Horizontal", 1);
        Press(0, "Select");
        Press(1, "Select");

        // After both players picked a character, 1P's Select readies with ANN, but the countdown
        // waits for 2P.
        Press(0, "Select");
        var first = list.components[0].ready;
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal("ANN", first.profileName.text);
        Assert.Equal("1P", first.inputType.text);
        Assert.False(list.countdown.gameObject.activeSelf);

        // ANN is taken by 1P now: shown in the used colour, and Select is refused.
        var second = list.components[1];
        Assert.Equal(second.selectProfile.usedProfileColor, second.selectProfile.profileName.color);
        Press(1, "Select");
        Assert.False(second.ready.gameObject.activeSelf);

        // 2P moves on to BOB and readies, and with everyone ready the countdown starts at 3.
        Push(1, "Horizontal", 1);
        Press(1, "Select");
        Assert.Equal("2P", second.ready.inputType.text);
        Assert.True(list.countdown.gameObject.activeSelf);
        Assert.Equal("3", list.countdown.GetComponent<Text>().text);
        Engine.Step(42);
        Assert.Equal("2", list.countdown.GetComponent<Text>().text);

        // A ready player's Cancel stops the countdown, returns the slot to profile select and
        // clears that player's profile.
        Press(1, "Cancel");
        Assert.False(list.countdown.gameObject.activeSelf);
        Assert.True(second.selectProfile.gameObject.activeSelf);
        Assert.Null(PlayerManager.GetPlayer(1).profile);

        Press(1, "Select");
        Assert.Equal("3", list.countdown.GetComponent<Text>().text);
        // Once loadingStage is set, 1P's Cancel no longer undoes ready or stops the countdown.
        list.countdown.loadingStage = true;
        Press(0, "Cancel");
        Assert.True(first.gameObject.activeSelf);
        Assert.True(list.countdown.gameObject.activeSelf);

        // After the countdown, the Game scene is active and the players keep their profiles in
        // join order.
        Engine.Step(150);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "ANN", "BOB" }, PlayerManager.instance.players.Select(p => p.profile.name));
    }
}
