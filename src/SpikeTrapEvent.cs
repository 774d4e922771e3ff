/*
 * Moves a spike between its local origin, where the attack trigger is active, and one unit
 * forward, where it is off. Poke raises and lowers it over two seconds, while Up and Down each
 * move it one way only. Firing runs the move and then sets triggered; Reset runs the opposite move
 * without setting triggered.
 */
using UnityEngine;
using System.Collections;

public class SpikeTrapEvent : EventObject {

    public GameObject spike;
    public GameObject attackTrigger;
    public EventType eventType;
    private bool inResetProgress;

    public enum EventType {
        Poke,Up,Down,
    }

    public override void TriggerEvent () {
        alreadyHappened = true;
        StartCoroutine(ActivateTrap());
	}

    private void ReverseEventType() {
        if (eventType == EventType.Poke)
            return;
        else if (eventType == EventType.Down)
            eventType = EventType.Up;
        else
            eventType = EventType.Down;
    }

    /// <summary>
    /// inReset is copied on entry because StartCoroutine runs this body synchronously up to its
    /// first yield. That way Reset's flag is read before Reset clears it.
    /// </summary>
    private IEnumerator ActivateTrap() {
        bool inReset = inResetProgress;
        switch (eventType) {
            case EventType.Poke:
                // A Poke trap has no opposite move, so a reset run exits at once.
                if (inReset)
                    yield break;
                iTween.MoveTo(spike, iTween.Hash(
                    "position", Vector3.zero,
                    "islocal", true,
                    "time",1f,
                    "easetype",iTween.EaseType.easeOutElastic
                    ));
                attackTrigger.SetActive(true);
                yield return new WaitForSeconds(1f);
                iTween.MoveTo(spike, iTween.Hash(
                    "position", Vector3.forward,
                    "islocal", true,
                    "time",1f,
                    "easetype",iTween.EaseType.easeOutBounce
                    ));
                attackTrigger.SetActive(false);
                yield return new WaitForSeconds(1f);
                break;

            case EventType.Up:
                iTween.MoveTo(spike, iTween.Hash(
                    "position", Vector3.zero,
                    "islocal", true,
                    "time",1f,
                    "easetype",iTween.EaseType.easeOutElastic
                    ));
                attackTrigger.SetActive(true);
                yield return new WaitForSeconds(1f);
                break;

            case EventType.Down:
                iTween.MoveTo(spike, iTween.Hash(
                    "position", Vector3.forward,
                    "islocal", true,
                    "time", 1f,
                    "easetype", iTween.EaseType.easeOutBounce
                    ));
                attackTrigger.SetActive(false);
                yield return new WaitForSeconds(1f);
                break;
        }
        if(!inReset)
            triggered = true;
    }

    public override void Reset () {
        // The order matters. Set the flag and flip the type, start the coroutine so it reads both,
        // then flip back so the next firing uses the configured direction; for example, Up resets
        // by running Down.
        inResetProgress = true;
        ReverseEventType();
        StartCoroutine(ActivateTrap());
        ReverseEventType();
        base.Reset();
        inResetProgress = false;
    }
}
