/*
 * Dialogue box that follows a target on screen and types out a string, one character every
 * charDelay seconds, while a sound plays. Any player pressing Select sets a flag that makes the
 * typing jump to the full string. SetPosition must be called before the box updates, since Update
 * reads the target's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DDDUI;

public class Textbox : MonoBehaviour
{
    public Text text;

    public float charDelay = 0.05f;

    string stringToShow;
    Transform target;
    bool userInput;
    AudioSource source;
    HyperTextHandler handler;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
        handler = text.GetComponent<HyperTextHandler>();

    }
    /// <summary>
    /// Each '|' in the input becomes a line break. Returning the Coroutine lets a caller yield
    /// until the text is done.
    /// </summary>
    public Coroutine ShowString(string stringInput)
    {
        stringToShow = stringInput.Replace('|', '\n');
        return StartCoroutine(ShowStringCoroutine());
    }

    public void SetPosition(Transform targetTransform)
    {
        target = targetTransform;
        Update();
    }

    void Update()
    {
        transform.localScale = Vector3.one;
        (transform as RectTransform).anchoredPosition = Camera.main.GetCanvasPosition(target.position);
        foreach (Rewired.Player ip in ReInput.players.GetPlayers(false))
        {
            if (ip.GetButtonDown("Select"))
            {
                userInput = true;
            }
        }
    }

    public IEnumerator ShowStringCoroutine()
    {
        userInput = false;
        int skippingTo = -1;
        text.font = InGameLanguage.currentFont;
        // An empty string ends at once, without playing sound or changing the shown text.
        if (stringToShow.Length == 0)
        {
            yield break;
        }

        source.Play();
        for (int i = 1; i <= stringToShow.Length; i++)
        {
            // On reaching '<', characters stop appearing one by one until the index just past the
            // last '>' in the string. For "a<b>c", the steps show "a", then "a<b>", then "a<b>c".
            if (skippingTo == -1 && stringToShow[i - 1] == '<')
            {
                skippingTo = stringToShow.LastIndexOf('>') + 1;
                continue;
            }
            if (skippingTo != -1 && skippingTo != i)
            {
                continue;
            }
            skippingTo = -1;
            if (userInput)
            {
                source.Stop();
                handler.SetText(stringToShow);
                yield break;
            }
            // Removing the rest of the string leaves only the first i characters.
            int removeCount = stringToShow.Length - i;
            handler.SetText(stringToShow.Remove(i, removeCount));

            yield return new WaitForSeconds(charDelay);
        }
        source.Stop();
        handler.SetText(stringToShow);

    }
}
