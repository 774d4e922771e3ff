/*
 * A pause overlay: while it is active, the time scale is 0 and a chosen control is selected; on
 * close, the previous selection and normal time return. The instance property finds an existing
 * overlay in the open scenes, including inactive ones, or instantiates one from Resources under
 * the first canvas found. isGamePaused is true when the static flag is set or the overlay is
 * active, and it never creates the overlay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Linq;
using DDDControl;

public class Pause : MonoBehaviour
{
    public GameObject selected;
    GameObject lastSelected;

    static Pause _instance = null;
    public static Pause instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = SetUpPauseScreen();
            }
            return _instance;
        }
    }
    public static bool isPauseScreenActive
    {
        get
        {
            // Checks the field rather than instance, so asking does not create the overlay.
            if (_instance == null) return false;
            return _instance.gameObject.activeSelf;
        }
    }

    public static bool isGamePaused
    {
        get
        {
            return pauseGame || isPauseScreenActive;
        }
        set
        {
            pauseGame = value;
        }
    }
    static bool pauseGame;

    void OnEnable()
    {
        Time.timeScale = 0;
        StartCoroutine(SetSelected());
    }

    IEnumerator SetSelected()
    {
        // Selection waits a frame; the previous selection is stored so that closing can restore
        // it.
        yield return null;
        lastSelected = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(selected);
    }

    void OnDisable()
    {
        // Guarded because EventSystem.current can be null during teardown.
        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(lastSelected);

        Time.timeScale = 1;
    }

    void OnDestroy()
    {
        isGamePaused = false;
    }

    public void Action(int type)
    {
        switch (type)
        {
            case 0: //continue
                gameObject.SetActive(false);
                break;
            case 1: //back to title
                gameObject.SetActive(false);
                // Going back to the title destroys the player manager before loading scene 0.
                Destroy(PlayerManager.instance.gameObject);
                SceneLoader.LoadScene(0);

                break;
        }
    }

    public void StopPause()
    {
        // Closes only while the PauseScreen child is active in the hierarchy.
        if(GetComponentInChildren<PauseScreen>(true).gameObject.activeInHierarchy)
            gameObject.SetActive(false);
    }

    public static Pause SetUpPauseScreen()
    {
        // The scene.IsValid filter drops prefab assets, which FindObjectsOfTypeAll also returns.
        var existing = Resources.FindObjectsOfTypeAll<Pause>().Where(p => p.gameObject.scene.IsValid()).ToArray();
        if (existing.Length != 0) return existing[0];

        GameObject pauseObj = Resources.Load<GameObject>("Pause");
        var go = Instantiate(pauseObj);
        Canvas c = FindObjectOfType<Canvas>();
        go.transform.SetParent(c.transform);
        go.transform.localScale = Vector3.one;
        RectTransform rect = go.GetComponent<RectTransform>();
        rect.offsetMax = Vector2.zero;
        // Zero offsets make the rect match its anchors.
        rect.offsetMin = Vector2.zero;
        return go.GetComponent<Pause>();
    }
}
