using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index (0 = title, 1 = game). The SceneLoader object it leaves behind
/// tells later scenes that they were reached through LoadScene.
/// </summary>
public class SceneLoader : MonoBehaviour {
    public static void LoadScene(int sceneNumber) {
        if (FindObjectOfType<SceneLoader>() == null) {
            GameObject loader = new GameObject("SceneLoader");
            loader.AddComponent<SceneLoader>();
            DontDestroyOnLoad(loader);
        }
        SceneManager.LoadScene(sceneNumber);
    }
}
