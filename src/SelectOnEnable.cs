/*
 * On enable, remembers the UI element selected before and moves the EventSystem selection to
 * toSelect one frame later. On disable it can hand selection back to the remembered element.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectOnEnable : MonoBehaviour
{
    public Selectable toSelect;
    GameObject lastSelected;

    public bool autoReselect = true;

    private void OnEnable()
    {
        lastSelected = EventSystem.current.currentSelectedGameObject;
        StartCoroutine(MoveCursor());
    }

    IEnumerator MoveCursor()
    {
        yield return null;

        // Clearing first makes the EventSystem treat toSelect as newly selected, even if it was
        // already the selected object.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(toSelect.gameObject);
    }

    private void OnDisable()
    {
        if (autoReselect)
        {
            ReselectPrevious();
        }
    }

    public void ReselectPrevious()
    {
        EventSystem.current.SetSelectedGameObject(lastSelected);
    }
}
