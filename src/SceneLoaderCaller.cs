/*
 * Exposes SceneLoader.LoadScene as an instance method, so inspector events such as button clicks
 * can call it.
 */
using UnityEngine;

public class SceneLoaderCaller : MonoBehaviour
{
	public void LoadScene(int sceneNumber)
    {
        SceneLoader.LoadScene(sceneNumber);
    }
}
