/*
 * Plays a still-image dialogue sequence: each DialogueDB line with the set key fades in under its
 * speaker's portrait, then the scene fades out and the object deactivates. Holding Cancel on any
 * player skips straight to the fade. The UnityEvents mark the fade's start, its end and a skip;
 * with playOnlyInFirstScene set and a SceneLoader present, all three fire at once and nothing is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;            
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.Events;
using Rewired;

public class ImageCutscene : MonoBehaviour {
    [System.Serializable] public class ImagePair {
        public string name;
        public Sprite image;
    }

    public UnityEvent AfterCutscene;
    public UnityEvent AfterCutsceneEnd;
    public UnityEvent AfterSkip;

    public ImagePair[] images;

    public string dialogueKey;    

    public Image dialogueImage;
    public Text dialogueText;

    public bool playOnlyInFirstScene = false;

    string currentDialogueImage;

    bool cutsceneEnd = false;

    IEnumerable<Dialogue> dialogueToShow;

    void Start() {
        // Where is deferred, so the filter runs only when the coroutine enumerates it.
        dialogueToShow = DialogueDB.list.Where(d => d.key == dialogueKey);
        if(playOnlyInFirstScene && FindObjectOfType<SceneLoader>() != null) {
            AfterCutscene.Invoke();
            AfterCutsceneEnd.Invoke();
            AfterSkip.Invoke();
            cutsceneEnd = true;
            return;
        }        
        StartCoroutine(ShowImageCutscene());
    }

    void Update() {
        if(cutsceneEnd) { return; }
        if(ReInput.players.AllPlayers.Any(p => p.GetButton("Cancel"))) {
            cutsceneEnd = true;
            StopAllCoroutines();
            StartCoroutine(FadeCutscene());
            AfterSkip.Invoke();
        }
    }

    IEnumerator ShowImageCutscene() {
        bool first = true;
        dialogueImage.color = Color.black;
        dialogueText.color = Color.black;
        dialogueText.font = InGameLanguage.currentFont;
        yield return new WaitForSeconds(0.1f);
        foreach(Dialogue d in dialogueToShow) {
            if(!first) {
                // The portrait fades to black only when the speaker changes, so a following line
                // with an empty speaker keeps the portrait black.
                if(d.speaker != currentDialogueImage) {
                    dialogueImage.DOColor(Color.black, 0.5f);
                }
                dialogueText.DOColor(Color.black, 0.5f);
                yield return new WaitForSeconds(0.5f);
            }
            first = false;
            if(!string.IsNullOrEmpty(d.speaker) && d.speaker != currentDialogueImage) {
                // First throws if no ImagePair has the speaker's name.
                dialogueImage.sprite = images.First(i => i.name == d.speaker).image;
                dialogueImage.DOColor(Color.white, 0.5f);
                currentDialogueImage = d.speaker;
            }
            dialogueText.text = d.text;
            dialogueText.DOColor(Color.white, 0.5f);
            // Each line stays 4.5 seconds, plus a 0.5-second fade before the next, so three lines
            // last about 15 seconds before the final fade.
            yield return new WaitForSeconds(4.5f);
        }
        yield return new WaitForSeconds(0.5f);
        cutsceneEnd = true;
        StartCoroutine(FadeCutscene());
    }

    IEnumerator FadeCutscene() {
        Image img = GetComponent<Image>();
        // Killing running tweens first stops an interrupted fade-in from fighting the fade to
        // clear.
        dialogueText.DOKill();
        dialogueImage.DOKill();
        dialogueText.DOColor(Color.clear, 0.3f);
        dialogueImage.DOColor(Color.clear, 0.3f);
        // AfterCutscene fires as the fade starts; AfterCutsceneEnd fires about 1.5 seconds later,
        // once the background Image has cleared.
        AfterCutscene.Invoke();
        yield return new WaitForSeconds(0.5f);
        img.DOColor(Color.clear, 1f);
        yield return new WaitForSeconds(1f);
        AfterCutsceneEnd.Invoke();
        gameObject.SetActive(false);
    }
}
