/*
 * A pressure plate driven by its own trigger. onPlate counts overlapping colliders of any kind;
 * the first entry presses the button and the last exit runs Activate again. In Always mode that
 * second run finds onStep false, tweens the button back and clears triggered. Once mode presses
 * again instead and stays down. TriggerEvent does nothing, and Reset clears triggered without
 * moving the button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlateButtonEvent2 : EventObject {
    public GameObject button;
    public Collider2D area;
    public bool onStep;
    public enum EventType { Always, Once }
    public EventType eventType;
    int onPlate;

    public void OnTriggerEnter2D (Collider2D other) {
        onPlate++;
        if (!onStep) {
            onStep = true;
            StartCoroutine (Activate ());
        } else
            return;
    }

    public void OnTriggerExit2D (Collider2D other) {
        // Example: two colliders enter, giving count 2 and one press. One leaves, giving 1 and no
        // change. When the second leaves, the count is 0 and the button releases.
        if (--onPlate == 0 && onStep) {
            onStep = false;
            StartCoroutine (Activate ());
        } else
            return;
    }

    public override void TriggerEvent () {}
    void ReverseEventType () {
    }
    IEnumerator Activate () {
        switch (eventType) {
            case EventType.Always:
                iTween.MoveTo (button, iTween.Hash ("position", Vector3.forward, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutBounce));
                triggered = true;
                if (!onStep) {
                    iTween.MoveTo (button, iTween.Hash ("position", Vector3.zero, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
                    triggered = false;
                }

                yield return null;
                break;
            case EventType.Once:
                iTween.MoveTo (button, iTween.Hash ("position", Vector3.forward, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutBounce));
                triggered = true;

                yield return null;
                break;
        }

    }
    public override void Reset () {
        triggered = false;
    }
}
