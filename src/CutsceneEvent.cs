/*
 * Runs an Animator-driven cutscene. Triggering hands this event to each CutsceneBehaviour on the
 * Animator and sets "start"; the public methods move the camera, pause play and show dialogue.
 * Progress goes through Animator triggers: "next" when a dialogue run finishes or CheckInputToNext
 * sees Select, and "skip" when any player presses Cancel. The camera methods share a lazily cached
 * main camera and its CameraFollowPlayer root, and dialogue waits for the move tween that
 * PullCamera stores.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CutsceneEvent : EventObject {

    public Transform cameraPosition;

    [Serializable]
    public struct CharacterInCutscene
    {
        public string name;
        public Actor character;
        public Transform textboxPosition;
    }
    /// <summary>
    /// Each entry ties a dialogue speaker name to an actor and an optional textbox anchor;
    /// ShowDialogueCoroutine looks entries up by that name.
    /// </summary>
    public CharacterInCutscene[] characters;

    Animator anim;

    Vector3 originalRotation;
    Tweener camMove;
    CameraFollowPlayer camRoot;
    GameObject cam;

    bool playingDialogue;
    IEnumerable<Dialogue> dialogue;

    bool inputBuffer;

    public override void TriggerEvent()
    {
        anim = GetComponent<Animator>();
        // Gives each CutsceneBehaviour on the Animator a reference to this event before the
        // cutscene starts.
        var behaviours = anim.GetBehaviours<CutsceneBehaviour>();
        foreach (var x in behaviours)
        {
            x.caller = this;
        }
        anim.SetTrigger("start");
        StartCoroutine(SkipInput());

        alreadyHappened = true;
    }

    IEnumerator SkipInput()
    {
        while (true)
        {
            // Yielding first skips the trigger frame, and the loop runs until triggered is set.
            yield return null;
            if (triggered) yield break;

            foreach (var player in Rewired.ReInput.players.GetPlayers())
            {
                if (player.GetButtonDown("Cancel"))
                {
                    anim.SetTrigger("skip");
                }
            }

        }
    }

    public void CheckInputToNext()
    {
        CheckInput(() =>
        {
            anim.SetTrigger("next");
        });
    }

    /// <summary>
    /// Runs act once for each player whose Select went down this frame, so two players pressing
    /// together run it twice.
    /// </summary>
    void CheckInput(Action act)
    {
        foreach (var player in Rewired.ReInput.players.GetPlayers())
        {
            if (player.GetButtonDown("Select"))
            {
                act();
            }
        }
    }

    void CamRootCheck()
    {
        // Unity's null check also catches destroyed objects, so the cache is refilled from
        // Camera.main whenever either reference is gone.
        if (camRoot == null || cam == null)
        {
            cam = Camera.main.gameObject;
            camRoot = cam.GetComponentInParent<CameraFollowPlayer>();
        }
    }

    public IEnumerator PullCamera()
    {
        yield return null;
        CamRootCheck();

        // The follow component is disabled first so it does not move the root while the one-second
        // tweens run; ResetCamera re-enables it.
        camRoot.enabled = false;

        originalRotation = cam.transform.rotation.eulerAngles;
        // camMove keeps only the root's move tween; ShowDialogueCoroutine polls it to know when
        // the pull has ended.
        camMove = camRoot.transform.DOMove(cameraPosition.transform.position, 1f);
        cam.transform.DOLocalMoveZ(-20, 1f);
        camRoot.transform.DOLocalRotate(cameraPosition.transform.rotation.eulerAngles, 1f);
        CutsceneCanvas.SetCurtain();
    }
    public void ResetCamera()
    {
        CamRootCheck();

        camRoot.enabled = true;

        // Killing the root's tweens stops any pull still in progress before rotating back to the
        // rotation saved by PullCamera.
        camRoot.transform.DOKill();
        camRoot.transform.DOLocalRotate(originalRotation, 1f);
        cam.transform.DOLocalMoveZ(-30, 1f);
        CutsceneCanvas.HideCurtain();
    }

    public IEnumerator UpdateCameraMove()
    {
        CamRootCheck();

        yield return null;
        camRoot.transform.DOKill();
        camRoot.transform.DOMove(cameraPosition.transform.position, 1f);
    }

    public void Freeze()
    {
        Pause.isGamePaused = true;
    }

    public void Defrost()
    {
        Pause.isGamePaused = false;

        foreach (var x in characters)
        {
            if (x.character == null) continue;
            x.character.SetTrigger("cutsceneEnd");
            x.character.SendMessage("CutsceneEnd", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ShowDialogue(string message)
    {
        if (!DialogueDB.list.Any()) return;

        // Where is deferred, so the matching lines are read from DialogueDB in list order only
        // when the coroutine enumerates them.
        dialogue = DialogueDB.list.Where(d => d.key == message);
        StartCoroutine(ShowDialogueCoroutine());
    }

    public void StopDialogue()
    {
        // The flag is only read before each line, so the line on screen still finishes and waits
        // for Select before the run aborts.
        playingDialogue = false;
    }

    public void SetTrigger(string trigger)
    {
        foreach (var x in characters)
        {
            if (x.character == null) continue;
            x.character.SetTrigger(trigger);
        }
    }

    IEnumerator ShowDialogueCoroutine()
    {
        yield return null;
        CutsceneCanvas.instance.keyText.gameObject.SetActive(true);

        // wait for camera pull
        while (camMove.IsPlaying())
        {
            yield return null;
        }

        playingDialogue = true;
        foreach (var d in dialogue)
        {
            if (!playingDialogue) //Abort
            {
                CutsceneCanvas.instance.keyText.gameObject.SetActive(false);
                yield break;
            }

            var textbox = CutsceneCanvas.GetTextbox(d.speaker);
            textbox.gameObject.SetActive(true);

            // First throws if no entry's name equals the speaker, so every speaker in the dialogue
            // must appear in characters.
            var character = characters.First(c => c.name == d.speaker);
            var boxPosition = character.textboxPosition == null ? character.character.transform : character.textboxPosition;

            textbox.SetPosition(boxPosition);
            yield return textbox.ShowString(d.text);
            yield return StartCoroutine(WaitForInput());
        }

        CutsceneCanvas.instance.keyText.gameObject.SetActive(false);
        // Only a completed run sets "next"; an aborted run returns above without advancing the
        // Animator.
        anim.SetTrigger("next");
    }

    IEnumerator WaitForInput()
    {
        // Clearing the buffer and yielding before each check means only a Select press from a
        // later frame ends the wait.
        inputBuffer = false;
        while (true)
        {
            yield return null;
            CheckInput(() => { inputBuffer = true; });
            if (inputBuffer) break;
        }
    }
}
