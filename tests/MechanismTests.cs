using DDDUI;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Data = UnityEngine.AnimatorControllerData;

// The engine's mechanisms as the game's scripts use them: prefab files, 2D physics, the animator, tweens,
// input and the menus.
public class MechanismTests : GameTest
{
    [Fact]
    public void ADroppedItemNextToThePlayerPutsItsPromptOnThePlayerInfo()
    {
        SceneManager.Register(1, "Game", GameScene.Build);
        SceneManager.LoadScene(1);
        Engine.Step(10);
        var player = Object.FindObjectOfType<PlayerControl>();
        var info = Object.FindObjectOfType<InGameHUD>().infos[player.playerInput];
        Assert.False(info.gameObject.activeSelf);

        var drop = Object.Instantiate(Resources.Load<GameObject>("Prefabs/DroppedItem"), player.transform.position + Vector3.right, Quaternion.identity);
        drop.GetComponent<DroppedItem>().key = "dagger";
        Engine.Step(2);
        Assert.True(info.gameObject.activeSelf);
        Assert.Contains(drop.GetComponent<DroppedItem>().item.name, info.text.text);

        drop.transform.position += Vector3.right * 5;
        Engine.Step(2);
        Assert.False(info.gameObject.activeSelf);
    }

    [Fact]
    public void TheBridgePushesCollideWallsObjectsOffAwayFromItsCentreLine()
    {
        var bridge = Make<BridgeEvent>();
        bridge.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
        bridge.alreadyHappened = true;
        var walker = Make<CircleCollider2D>("walker");
        walker.gameObject.layer = LayerMask.NameToLayer("CollideWalls");
        walker.transform.position = new Vector3(0, 0.5f, 0);
        var other = Make<CircleCollider2D>("other");
        other.transform.position = new Vector3(0, -0.5f, 0);

        Engine.Step(6);   // 0.1 s: five or six fixed steps of 0.1 units
        Assert.InRange(walker.transform.position.y, 0.95f, 1.15f);
        Assert.Equal(-0.5f, other.transform.position.y);

        Engine.Step(60);
        Assert.InRange(walker.transform.position.y, 1f, 1.6f);   // stops once it is off
    }

    [Fact]
    public void TriggerEventRunsTheCutsceneStatesThroughTheAnimatorAndCancelSkipsThem()
    {
        var freeze = ScriptableObject.CreateInstance<CutsceneBehaviour>();
        freeze.OnEnter = new[] { new CutsceneElement { action = CutsceneElement.Action.FreezeAllCharacter } };
        var end = ScriptableObject.CreateInstance<CutsceneBehaviour>();
        end.OnEnter = new[] { new CutsceneElement { action = CutsceneElement.Action.DefrostAllCharacter },
            new CutsceneElement { action = CutsceneElement.Action.SetTrigger } };
        var cutscene = Make<CutsceneEvent>();
        cutscene.triggers.Add(Make<TriggerObject>());
        cutscene.gameObject.AddComponent<Animator>().controller = new Data
        {
            parameters = { new Data.Parameter { name = "start" }, new Data.Parameter { name = "skip" } },
            states = { new Data.State { name = "idle" }, new Data.State { name = "talk", behaviours = { freeze } },
                new Data.State { name = "end", behaviours = { end } } },
            transitions = { new Data.Transition { from = "idle", to = "talk", parameter = "start" },
                new Data.Transition { from = "talk", to = "end", parameter = "skip" } },
        };
        Engine.Step(3);
        Assert.False(Pause.isGamePaused);

        cutscene.triggers[0].triggered = true;
        Engine.Step(3);
        Assert.True(Pause.isGamePaused);
        Assert.False(cutscene.triggered);

        InputFeed.Press(0, "Cancel");
        Engine.Step(3);
        Assert.False(Pause.isGamePaused);
        Assert.True(cutscene.triggered);
    }

    [Fact]
    public void SetZeroFadesTheLightOutOverHalfASecondAndAnotherRateStopsTheFade()
    {
        var adjustable = Make<AdjustableLight>();
        var child = Make<Light>("light", adjustable.gameObject);
        child.intensity = 4f;
        child.gameObject.AddComponent<ParticleSystem>();
        Engine.Step();
        adjustable.SetPercentage(0.5f);
        Assert.Equal(2f, child.intensity);

        adjustable.SetPercentage(0f);
        Engine.Step(15);
        Assert.InRange(child.intensity, 0.1f, 1.9f);
        Engine.Step(15);
        Assert.Equal(0f, child.intensity);

        adjustable.SetPercentage(1f);
        adjustable.SetZero();
        Engine.Step(6);
        adjustable.SetPercentage(1f);
        Engine.Step(30);
        Assert.Equal(4f, child.intensity);
    }

    [Fact]
    public void TheKeyDoorIsTriggeredOnlyWhenItsSlideEnds()
    {
        var parent = new GameObject("room");
        parent.transform.position = new Vector3(10, 0, 0);
        parent.transform.rotation = Quaternion.Euler(0, 90, 0);
        var door = Make<KeyDoorOpenEvent>("door", parent);
        door.transform.localPosition = new Vector3(1, 0, 0);
        door.triggers.Add(Make<TriggerObject>());
        Engine.Step();
        door.triggers[0].triggered = true;

        Engine.Step(170);
        Assert.False(door.triggered);
        Assert.InRange(door.transform.localPosition.z, 3.5f, 3.9f);

        Engine.Step(15);
        Assert.True(door.triggered);
        Assert.False(door.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 0, 4), door.transform.localPosition);
    }

    [Fact]
    public void SelectOnTheStartButtonOpensThePlayerList()
    {
        SceneManager.Register(0, "Title", TitleScene.Build);
        SceneManager.LoadScene(0);
        Engine.Step(3);
        var menu = Object.FindObjectOfType<MainMenu>();
        Assert.Equal(menu.selectables[0].gameObject, EventSystem.current.currentSelectedGameObject);

        InputFeed.Press(0, "Select");
        Engine.Step(40);
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(menu.playerList.activeSelf);
        Assert.Equal(1, DDDControl.PlayerManager.playerCount);
    }
}
