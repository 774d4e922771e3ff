// Builds the ending scene (index 2, named `Ending`): the ending music, the ending's image cutscene, and the way
// back to the title when it ends or a player presses Cancel.
using DDDControl;
using UnityEngine;
using UnityEngine.UI;

public static class EndingScene
{
    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var music = new GameObject("EndingMusicManager");
        music.AddComponent<AudioSource>();
        var manager = music.AddComponent<EndingMusicManager>();
        manager.clips = new[] { new MusicClip { name = "ending", clip = Resources.Load<AudioClip>("Music/ending") } };
        manager.initialClip = "ending";

        // Back to the title as the game's other ways there go: the run's players (if any) are let go first, so the
        // lobby takes joins again.
        var back = new GameObject("SceneLoaderCaller").AddComponent<SceneLoaderCaller>();
        UnityEngine.Events.UnityAction toTitle = () =>
        {
            if (PlayerManager.instance != null) Object.Destroy(PlayerManager.instance.gameObject);
            back.LoadScene(0);
        };
        back.gameObject.AddComponent<WaitForSkip>().ToDo.AddListener(toTitle);

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        var ending = new GameObject("ImageCutscene");
        ending.transform.SetParent(canvas.transform, false);
        ending.AddComponent<Image>().color = Color.black;
        var cutscene = ending.AddComponent<ImageCutscene>();
        cutscene.dialogueKey = "ending";
        cutscene.images = new[] { new ImageCutscene.ImagePair { name = "Girl", image = Resources.Load<Sprite>("Images/Ending/Girl") } };
        cutscene.dialogueImage = Child<Image>("Image", ending.transform);
        cutscene.dialogueText = Child<Text>("Text", ending.transform);
        cutscene.AfterCutsceneEnd.AddListener(toTitle);
    }

    static T Child<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }
}
