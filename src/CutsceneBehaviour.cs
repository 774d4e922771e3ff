/*
 * Lets an animator state run lists of cutscene actions on enter, on each update and on exit. Each
 * action is dispatched to the CutsceneEvent held in caller, or to static music and canvas helpers.
 * Caller is not serialized, so it must be set at runtime before any state with actions is entered.
 */
using UnityEngine;

public class CutsceneBehaviour : StateMachineBehaviour {
    [System.NonSerialized]
    public CutsceneEvent caller;

    public CutsceneElement[] OnEnter;
    public CutsceneElement[] OnUpdate;
    public CutsceneElement[] OnExit;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        foreach (var action in OnEnter)
            ReadAction(action);
    }

    /// <summary>
    /// This runs every frame while the state is active, so actions listed here repeat; a coroutine
    /// action, for example, is started again on each frame.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        foreach (var action in OnUpdate)
            ReadAction(action);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        foreach (var action in OnExit)
            ReadAction(action);
    }

    private void ReadAction(CutsceneElement element) {
        switch (element.action) {
            case CutsceneElement.Action.PullCamera:
                // Coroutines are started by method name on the caller, so they run and stop with
                // that component rather than with this behaviour.
                caller.StartCoroutine("PullCamera");
                break;
            case CutsceneElement.Action.ReturnCamera:
                caller.ResetCamera();
                break;
            case CutsceneElement.Action.UpdateCamera:
                caller.StartCoroutine("UpdateCameraMove");
                break;
            case CutsceneElement.Action.FreezeAllCharacter:
                caller.Freeze();
                break;
            case CutsceneElement.Action.DefrostAllCharacter:
                caller.Defrost();
                break;
            case CutsceneElement.Action.ShowDialogue:
                caller.ShowDialogue(element.message);
                break;
            case CutsceneElement.Action.ClearDialogue:
                CutsceneCanvas.ClearTextbox();
                caller.StopDialogue();
                break;
            case CutsceneElement.Action.AllowInput:
                caller.CheckInputToNext();
                break;
            // Sets the caller's triggered flag directly from the animation, without calling any
            // method on the caller.
            case CutsceneElement.Action.SetTrigger:
                caller.triggered = true;
                break;
            // This action and StartMusic reuse the element's message as the trigger name or the
            // track name.
            case CutsceneElement.Action.SetAnimationTrigger:
                caller.SetTrigger(element.message);
                break;
            case CutsceneElement.Action.StartMusic:
                MusicManager.SetMusic(element.message);
                break;
            case CutsceneElement.Action.StopMusic:
                MusicManager.StopMusic();
                break;
            case CutsceneElement.Action.FadeOutMusic:
                MusicManager.FadeOutMusic();
                break;
            case CutsceneElement.Action.SetSkippable:
                CutsceneCanvas.SetSkippable();
                break;
            case CutsceneElement.Action.SetUnskippable:
                CutsceneCanvas.SetUnskippable();
                break;
            // Unknown actions are ignored.
            default:
                break;
        }
    }
}
